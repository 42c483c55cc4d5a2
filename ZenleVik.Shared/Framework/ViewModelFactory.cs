using System;

namespace ZenleVik.Shared.Framework
{
    public  class ViewModelFactory
    {
        /// <summary>
        /// Resolves T from the container, then runs the optional callback on it before handing it
        /// back.
        /// </summary>
        public static T GetViewModel<T>(Action<T> preinitialisation = null) where T : BaseViewModel
        {
            T viewModel = IoC.GetInstance<T>();
            if (viewModel != null && preinitialisation != null)
            {
                preinitialisation(viewModel);
            }

            return viewModel;
        }

        /// <summary>
        /// The name is passed to IoC.GetInstance, which resolves the view model registered under it.
        /// </summary>
        public static BaseViewModel GetViewModel(string viewModelName)
        {
            return IoC.GetInstance<BaseViewModel>(viewModelName);
        }
    }
}
