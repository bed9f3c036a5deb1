// Stand-in for Syncfusion's PopupView (Syncfusion.SfPopupLayout.XForms): what a popup shows and how.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// The content template, commands and look of an <see cref="SfPopupLayout"/>.
    /// </summary>
    public class PopupView : Element
    {
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(PopupView));
        public static readonly BindableProperty PopupStyleProperty = BindableProperty.Create(nameof(PopupStyle), typeof(PopupStyle), typeof(PopupView),
            propertyChanged: (bindable, oldValue, newValue) => { if (newValue is Element element) element.Parent = (Element)bindable; },
            defaultValueCreator: bindable => new PopupStyle { Parent = (Element)bindable });
        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(PopupView));
        public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(PopupView));
        public static readonly BindableProperty AutoSizeModeProperty = BindableProperty.Create(nameof(AutoSizeMode), typeof(AutoSizeMode), typeof(PopupView), default(AutoSizeMode));
        public static readonly BindableProperty IsFullScreenProperty = BindableProperty.Create(nameof(IsFullScreen), typeof(bool), typeof(PopupView), false);
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(PopupView), false);

        /// <summary>
        /// The template of the popup's content, built each time the popup opens.
        /// </summary>
        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        /// <summary>
        /// The popup's border, corners and overlay; never null.
        /// </summary>
        public PopupStyle PopupStyle
        {
            get => (PopupStyle)GetValue(PopupStyleProperty);
            set => SetValue(PopupStyleProperty, value);
        }

        /// <summary>
        /// The command of the accept button; the popup's content may run it itself.
        /// </summary>
        public ICommand AcceptCommand
        {
            get => (ICommand)GetValue(AcceptCommandProperty);
            set => SetValue(AcceptCommandProperty, value);
        }

        /// <summary>
        /// The command of the decline button; the popup's content may run it itself.
        /// </summary>
        public ICommand DeclineCommand
        {
            get => (ICommand)GetValue(DeclineCommandProperty);
            set => SetValue(DeclineCommandProperty, value);
        }

        /// <summary>
        /// Which sides of the popup follow its content's size.
        /// </summary>
        public AutoSizeMode AutoSizeMode
        {
            get => (AutoSizeMode)GetValue(AutoSizeModeProperty);
            set => SetValue(AutoSizeModeProperty, value);
        }

        /// <summary>
        /// Whether the popup fills the screen.
        /// </summary>
        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set => SetValue(IsFullScreenProperty, value);
        }

        /// <summary>
        /// Whether the header is shown.
        /// </summary>
        public bool ShowHeader
        {
            get => (bool)GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
        }

        /// <summary>
        /// Whether the footer is shown.
        /// </summary>
        public bool ShowFooter
        {
            get => (bool)GetValue(ShowFooterProperty);
            set => SetValue(ShowFooterProperty, value);
        }

        /// <summary>
        /// Whether the close button is shown.
        /// </summary>
        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }
    }
}
