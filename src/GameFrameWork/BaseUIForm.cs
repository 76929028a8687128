using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Base of every form that UIManager shows. Forms set CurrentUIType in their own Awake.
    /// </summary>
    public class BaseUIForm : MonoBehaviour
    {
        private UIType _CurrentUIType = new UIType();

        public UIType CurrentUIType
        {
            get { return _CurrentUIType; }
            set { _CurrentUIType = value; }
        }

        /// <summary>
        /// Sent by UIManager on the back key (Escape) to the topmost shown form with UI_IsCanBack.
        /// </summary>
        public virtual void BackMsg()
        {
        }

        /// <summary>
        /// Called by UIManager when a closed, cached form is shown again, before UpdateContent.
        /// </summary>
        public virtual void RedisplaySet()
        {
        }

        public virtual void UpdateContent()
        {
        }

        /// <summary>
        /// Clicks on the descendant childName call handler. The flag has no known use and is ignored.
        /// </summary>
        protected void RigisterButtonObjectEvent(string childName, EventTriggerListener.VoidDelegate handler, bool flag = false)
        {
            Transform child = UnityHelper.FindTheChildNode(gameObject, childName);
            EventTriggerListener.Get(child.gameObject).onClick = handler;
        }

        /// <summary>
        /// Destroys this form and drops it from UIManager's cache.
        /// </summary>
        protected void RemoveUIForm()
        {
            UIManager.GetInstance().CloseUIFormsAndClearCatch(gameObject.name);
        }

        /// <summary>
        /// Hides this form; it stays cached, and ShowUIForms shows it again.
        /// </summary>
        protected void CloseUIForm()
        {
            UIManager.GetInstance().CloseUIForm(gameObject.name);
        }
    }
}
