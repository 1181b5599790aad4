namespace Lorvinix.Mobile.ViewModels
{
    using System;
    using MvvmCross.ViewModels;

    /// <summary>
    /// Contains information about a view model
    /// </summary>
    /// <typeparam name="TParams">The type of parameters to be passed to the view model constructor</typeparam>
    public sealed class ViewModelInfo<TParams> where TParams : class
    {
        /// <summary>
        /// Private, so the Create factories are the only way in; they tie ViewModelType to a type
        /// that implements IMvxViewModel, which the constructor alone could not enforce.
        /// </summary>
        private ViewModelInfo(
            Type viewModelType,
            string title,
            bool willPush,
            Uri imageUrl,
            TParams parameters)
        {
            // Nothing is checked here, so a null title or null parameters pass through unchanged.
            ViewModelType = viewModelType;
            Title = title;
            WillPush = willPush;
            ImageUrl = imageUrl;
            Parameters = parameters;
        }

        /// <summary>
        /// Crates instance of <see cref="ViewModelInfo{TParams}"/> without image.
        /// </summary>
        /// <typeparam name="TViewModel">Type of the view model.</typeparam>
        /// <param name="title">View model title.</param>
        /// <param name="willPush">Indicates whether a window with this view model will push navigation stack.</param>
        /// <param name="parameters">Pointer that will be passed as a parameter to the view model constructor.</param>
        public static ViewModelInfo<TParams> Create<TViewModel>(
            string title,
            bool willPush,
            TParams parameters)
            where TViewModel : IMvxViewModel
        {
            // Passes a null image, so a caller that gives the parameters positionally ends up here
            // rather than in the overload with the optional image.
            return new ViewModelInfo<TParams>(
                typeof(TViewModel),
                title,
                willPush,
                null,
                parameters);
        }

        /// <summary>
        /// Crates instance of <see cref="ViewModelInfo{TParams}"/> with an optional image.
        /// </summary>
        /// <typeparam name="TViewModel">Type of the view model.</typeparam>
        /// <param name="title">View model title.</param>
        /// <param name="willPush">Indicates whether a window with this view model will push navigation stack.</param>
        /// <param name="imageUrl">View model image url.</param>
        /// <param name="parameters">Pointer that will be passed as a parameter to the view model constructor.</param>
        public static ViewModelInfo<TParams> Create<TViewModel>(
            string title,
            bool willPush = false,
            Uri imageUrl = null,
            TParams parameters = null)
            where TViewModel : IMvxViewModel
        {
            // Every argument but the title is optional, so a bare Create<T>(title) gives a screen
            // that does not push, has no image and has null parameters.
            return new ViewModelInfo<TParams>(
                typeof(TViewModel),
                title,
                willPush,
                imageUrl,
                parameters);
        }

        /// <summary>
        /// Type of the view model.
        /// </summary>
        public Type ViewModelType
        {
            get;
            // The setters are private and are only assigned in the constructor, so an instance
            // does not change after it is created.
            private set;
        }

        /// <summary>
        /// View model title.
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// View model image url.
        /// </summary>
        public Uri ImageUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicates whether a window with this view model will push navigation stack.
        /// </summary>
        public bool WillPush
        {
            get;
            private set;
        }

        /// <summary>
        /// Pointer that will be passed as a parameter to the view model constructor.
        /// </summary>
        public TParams Parameters
        {
            get;
            private set;
        }
    }
}
