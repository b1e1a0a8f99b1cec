using Calnevan.Ui;

namespace Calnevan.Core
{
    /// <summary>
    /// A UI component that holds others; subclasses extend its Start and Update.
    /// </summary>
    public class ModalComponentContainer : UIComponent
    {
        public virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }
    }
}
