/*
 * Turns a click on a shop item button into a Notification carrying the configured message type and
 * the item's sendValue. The Notification goes out through a SignalChain built from the listener
 * transform. Notification exposes its two values read-only, and only its constructor sets them.
 */
using Svelto.SignalChain;
using UnityEngine;

namespace Mothership
{
    public sealed class RobotShopItemBroadcaster : MonoBehaviour
    {
        public MessageType messageType;

        Transform _listener;
        public Transform listener { get { return _listener; } set { _listener = value; } }

        uint _sendValue;
        public uint sendValue { get { return _sendValue; } set { _sendValue = value; } }

        public void OnClick()
        {
            // A fresh chain is built on every click, so a changed listener takes effect on the
            // next click.
            SignalChain chain = new SignalChain(listener);
            chain.Send<Notification>(new Notification(messageType, sendValue));
        }

        public enum MessageType : int
        {
            Preview, Buy, Rent,
        }

        public class Notification
        {
            RobotShopItemBroadcaster.MessageType _messageType;
            public RobotShopItemBroadcaster.MessageType messageType { get { return _messageType; } }
            void SetMessageType(RobotShopItemBroadcaster.MessageType m) { _messageType = m; }

            uint _itemIndex;
            public uint itemIndex { get { return _itemIndex; } }
            void SetItemIndex(uint i) { _itemIndex = i; }

            public Notification(RobotShopItemBroadcaster.MessageType messageType, uint itemIndex)
            {
                SetMessageType(messageType);
                SetItemIndex(itemIndex);
            }
        }
    }
}
