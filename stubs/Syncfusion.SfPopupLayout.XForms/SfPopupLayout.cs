// Stand-in for Syncfusion's SfPopupLayout (Syncfusion.SfPopupLayout.XForms). Opening it pushes a modal page that holds
// the popup itself, whose content is built from PopupView.ContentTemplate: the content sits under the popup in the
// element tree and inherits its binding context. Opened is raised once the page is up; closing pops the page.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// A popup shown over the current page while <see cref="IsOpen"/> is true.
    /// </summary>
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SfPopupLayout)bindable).OnIsOpenChanged((bool)newValue));
        public static readonly BindableProperty PopupViewProperty = BindableProperty.Create(nameof(PopupView), typeof(PopupView), typeof(SfPopupLayout),
            propertyChanged: (bindable, oldValue, newValue) => { if (newValue is Element element) element.Parent = (Element)bindable; },
            defaultValueCreator: bindable => new PopupView { Parent = (Element)bindable });
        public static readonly BindableProperty StaysOpenProperty = BindableProperty.Create(nameof(StaysOpen), typeof(bool), typeof(SfPopupLayout), false);
        public static readonly BindableProperty ClosePopupOnBackButtonPressedProperty = BindableProperty.Create(nameof(ClosePopupOnBackButtonPressed), typeof(bool), typeof(SfPopupLayout), true);
        public static readonly BindableProperty ShowOverlayAlwaysProperty = BindableProperty.Create(nameof(ShowOverlayAlways), typeof(bool), typeof(SfPopupLayout), false);

        private ContentPage popupPage;

        /// <summary>
        /// Raised once the popup is shown.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Whether the popup is shown; setting it opens or closes the popup.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// The popup's content and look.
        /// </summary>
        public PopupView PopupView
        {
            get => (PopupView)GetValue(PopupViewProperty);
            set => SetValue(PopupViewProperty, value);
        }

        /// <summary>
        /// Whether a tap outside the popup leaves it open.
        /// </summary>
        public bool StaysOpen
        {
            get => (bool)GetValue(StaysOpenProperty);
            set => SetValue(StaysOpenProperty, value);
        }

        /// <summary>
        /// Whether the back button closes the popup.
        /// </summary>
        public bool ClosePopupOnBackButtonPressed
        {
            get => (bool)GetValue(ClosePopupOnBackButtonPressedProperty);
            set => SetValue(ClosePopupOnBackButtonPressedProperty, value);
        }

        /// <summary>
        /// Whether the overlay is shown behind the popup.
        /// </summary>
        public bool ShowOverlayAlways
        {
            get => (bool)GetValue(ShowOverlayAlwaysProperty);
            set => SetValue(ShowOverlayAlwaysProperty, value);
        }

        /// <summary>
        /// Opens the popup, filling the screen when <paramref name="isFullScreen"/> is true.
        /// </summary>
        public void Show(bool isFullScreen = false)
        {
            if (isFullScreen)
            {
                PopupView.IsFullScreen = true;
            }

            IsOpen = true;
        }

        private async void OnIsOpenChanged(bool isOpen)
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (isOpen)
            {
                Content = (View)PopupView.ContentTemplate?.CreateContent();
                popupPage = new PopupPage { Content = this };
                // Shown over the page below, which stays in view (and does not disappear).
                popupPage.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.ModalPresentationStyleProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle.OverFullScreen);
                await navigation.PushModalAsync(popupPage, false);
                Device.BeginInvokeOnMainThread(() => Opened?.Invoke(this, EventArgs.Empty));
            }
            else if (popupPage != null)
            {
                var page = popupPage;
                popupPage = null;
                if (navigation.ModalStack.LastOrDefault() == page)
                {
                    await navigation.PopModalAsync(false);
                }

                page.Content = null;
            }
        }

        /// <summary>
        /// The page a popup is shown on; the back button closes the popup, when it may, instead of the page.
        /// </summary>
        private class PopupPage : ContentPage
        {
            protected override bool OnBackButtonPressed()
            {
                var popup = (SfPopupLayout)Content;
                if (popup.ClosePopupOnBackButtonPressed)
                {
                    popup.IsOpen = false;
                }

                return true;
            }
        }
    }
}
