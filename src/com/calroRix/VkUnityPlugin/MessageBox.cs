/*
 * Shows a queue of yes/no prompts one at a time on a UI panel. The QueueWorker base supplies the
 * current entry and ProcessNext. StartProcessing shows the panel with the entry's Message. Each
 * button runs the matching YesNoTaskData callback, then moves on to the next entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;
namespace com.calroRix.VkUnityPlugin {
    public class VKYesNoMessageBox : QueueWorker<YesNoTaskData> {
        public Text Message;

        void Start(){
            // The child Text is looked up at Start, replacing any value set in the inspector.
            Message = GetComponentInChildren<Text>();
        }

        protected override void StartProcessing() {
            this.gameObject.SetActive(true);
            Message.text = _current.Element.Message;
        }

        public void OkButtonClicked(){
            _current.Element.OnYesButton();
            // NextElement is checked before ProcessNext advances the queue, so the panel hides
            // only when this is the final prompt.
            if (_current.NextElement == null) {
                this.gameObject.SetActive(false);
            }
            ProcessNext();
        }

        public void CancelButtonClicked(){
            _current.Element.OnNoButton();
            if (_current.NextElement == null) {
                this.gameObject.SetActive(false);
            }
            ProcessNext();
        }
    }

    public class YesNoTaskData{
        public Action OnYesButton{
            get;
            set;
        }

        public Action OnNoButton{
            get;
            set;
        }

        public string Message{
            get;
            set;
        }

        public object[] CustomData{
            get;
            set;
        }
    }
}
