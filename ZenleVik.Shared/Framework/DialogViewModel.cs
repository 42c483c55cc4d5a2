/*
 * Base for dialog view models; Close maps a cancel flag to the dialog result, true unless
 * cancelled.
 */
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Framework
{
    public class DialogViewModel : BaseViewModel
    {
        public DialogViewModel() : base() { }

        public virtual void Close(bool isCancel=false)
        {
            TryClose(!isCancel);
        }
        
    }
}
