/*
 * Stand-in for Fabric's EventManager: plain audio. Posted events and parameters are kept (the
 * last value per event, parameter and object), but nothing is played, so no event is ever active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public sealed class EventManager
    {
        public struct PostedEvent
        {
            public string eventName;
            public EventAction action;
            public object parameter;
            public GameObject parentGameObject;
        }

        private static EventManager _instance;

        private readonly List<PostedEvent> _postedEvents = new List<PostedEvent>();
        private readonly Dictionary<(string, string, GameObject), float> _parameters = new Dictionary<(string, string, GameObject), float>();

        public static EventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }
                return _instance;
            }
        }

        public IList<PostedEvent> PostedEvents
        {
            get { return _postedEvents.AsReadOnly(); }
        }

        public bool PostEvent(string eventName)
        {
            return PostEvent(eventName, EventAction.PlaySound, null, null);
        }

        public bool PostEvent(string eventName, EventAction eventAction)
        {
            return PostEvent(eventName, eventAction, null, null);
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            PostedEvent posted = new PostedEvent();
            posted.eventName = eventName;
            posted.action = eventAction;
            posted.parameter = parameter;
            posted.parentGameObject = parentGameObject;
            _postedEvents.Add(posted);
            return true;
        }

        public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
        {
            _parameters[(eventName, parameterName, parentGameObject)] = value;
        }

        public bool TryGetParameter(string eventName, string parameterName, GameObject parentGameObject, out float value)
        {
            return _parameters.TryGetValue((eventName, parameterName, parentGameObject), out value);
        }

        public bool IsEventActive(string eventName, GameObject parentGameObject)
        {
            return false;
        }
    }
}
