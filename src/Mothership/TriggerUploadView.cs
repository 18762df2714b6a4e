/*
 * The garage button that starts uploading the current robot to the community shop. Start binds
 * it to RobotUploadController, which shows or hides it and enables it while an upload is allowed.
 */
using System;
using Svelto.IoC;
using UnityEngine;

namespace Mothership
{
    public sealed class TriggerUploadView : MonoBehaviour
    {
        public UIButton button;

        Action _onTriggerUpload;

        [Inject]
        internal RobotUploadController Controller { private get; set; }

        public event Action OnTriggerUploadRequestedEvent
        {
            add { _onTriggerUpload += value; }
            remove { _onTriggerUpload -= value; }
        }

        void Start()
        {
            Controller.BindTriggerView(this);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetEnabled(bool enabled)
        {
            button.isEnabled = enabled;
        }

        public void OnClick()
        {
            if (_onTriggerUpload != null)
            {
                _onTriggerUpload();
            }
        }
    }
}
