// Stand-in plumbing shared by the SfDatePicker and SfTimePicker stand-ins (Syncfusion.SfPicker.XForms). The value is
// shown, and picked, as text in an Entry in the picker's format. In PickerMode.Default the Entry is the picker's
// content and a value typed there in that format is a selection; in PickerMode.Dialog setting IsOpen pushes a modal
// page holding the header, the Entry, and OK and Cancel buttons: OK selects the typed value, closes the dialog and
// runs OkCommand; Cancel only closes it.
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// The common part of the date and time pickers.
    /// </summary>
    public abstract class SfPickerBase : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPickerBase), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SfPickerBase)bindable).OnIsOpenChanged((bool)newValue));
        public static readonly BindableProperty OkCommandProperty = BindableProperty.Create(nameof(OkCommand), typeof(ICommand), typeof(SfPickerBase));
        public static readonly BindableProperty PickerModeProperty = BindableProperty.Create(nameof(PickerMode), typeof(PickerMode), typeof(SfPickerBase), PickerMode.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((SfPickerBase)bindable).Content = (PickerMode)newValue == PickerMode.Default ? ((SfPickerBase)bindable).entry : null);
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SfPickerBase));
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfPickerBase), Color.Default);
        public static readonly BindableProperty HeaderTextColorProperty = BindableProperty.Create(nameof(HeaderTextColor), typeof(Color), typeof(SfPickerBase), Color.Default);
        public static readonly BindableProperty HeaderFontFamilyProperty = BindableProperty.Create(nameof(HeaderFontFamily), typeof(string), typeof(SfPickerBase));
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPickerBase), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPickerBase), false);
        public static readonly BindableProperty CancelButtonTextColorProperty = BindableProperty.Create(nameof(CancelButtonTextColor), typeof(Color), typeof(SfPickerBase), Color.Default);
        public static readonly BindableProperty OKButtonTextColorProperty = BindableProperty.Create(nameof(OKButtonTextColor), typeof(Color), typeof(SfPickerBase), Color.Default);
        public static readonly BindableProperty PickerWidthProperty = BindableProperty.Create(nameof(PickerWidth), typeof(double), typeof(SfPickerBase), -1d);

        private readonly Entry entry = new Entry();
        private ContentPage dialogPage;
        private bool isShowingValue;

        /// <summary>
        /// Creates an inline picker.
        /// </summary>
        protected SfPickerBase()
        {
            Content = entry;
            entry.TextChanged += (sender, e) =>
            {
                if (!isShowingValue && PickerMode == PickerMode.Default)
                {
                    TrySelect(e.NewTextValue);
                }
            };
        }

        /// <summary>
        /// Whether the dialog of a picker in Dialog mode is shown; setting it opens or closes the dialog.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Runs when the dialog's OK button has selected a value.
        /// </summary>
        public ICommand OkCommand
        {
            get => (ICommand)GetValue(OkCommandProperty);
            set => SetValue(OkCommandProperty, value);
        }

        /// <summary>
        /// Whether the picker is shown inline or as a dialog.
        /// </summary>
        public PickerMode PickerMode
        {
            get => (PickerMode)GetValue(PickerModeProperty);
            set => SetValue(PickerModeProperty, value);
        }

        /// <summary>
        /// The header's text.
        /// </summary>
        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// The header's background.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        /// <summary>
        /// The header's text colour.
        /// </summary>
        public Color HeaderTextColor
        {
            get => (Color)GetValue(HeaderTextColorProperty);
            set => SetValue(HeaderTextColorProperty, value);
        }

        /// <summary>
        /// The header's font.
        /// </summary>
        public string HeaderFontFamily
        {
            get => (string)GetValue(HeaderFontFamilyProperty);
            set => SetValue(HeaderFontFamilyProperty, value);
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
        /// Whether the footer with OK and Cancel is shown.
        /// </summary>
        public bool ShowFooter
        {
            get => (bool)GetValue(ShowFooterProperty);
            set => SetValue(ShowFooterProperty, value);
        }

        /// <summary>
        /// The Cancel button's text colour.
        /// </summary>
        public Color CancelButtonTextColor
        {
            get => (Color)GetValue(CancelButtonTextColorProperty);
            set => SetValue(CancelButtonTextColorProperty, value);
        }

        /// <summary>
        /// The OK button's text colour.
        /// </summary>
        public Color OKButtonTextColor
        {
            get => (Color)GetValue(OKButtonTextColorProperty);
            set => SetValue(OKButtonTextColorProperty, value);
        }

        /// <summary>
        /// The dialog's width.
        /// </summary>
        public double PickerWidth
        {
            get => (double)GetValue(PickerWidthProperty);
            set => SetValue(PickerWidthProperty, value);
        }

        /// <summary>
        /// The value as text in the picker's format.
        /// </summary>
        protected abstract string ValueText { get; }

        /// <summary>
        /// Selects the value written in <paramref name="text"/>, in the picker's format, and raises the selection
        /// event; false, selecting nothing, when the text is not in that format.
        /// </summary>
        protected abstract bool TrySelect(string text);

        /// <summary>
        /// Shows the value in the Entry; call whenever the value or its format changes.
        /// </summary>
        protected void ShowValue()
        {
            isShowingValue = true;
            entry.Text = ValueText;
            isShowingValue = false;
        }

        private async void OnIsOpenChanged(bool isOpen)
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (isOpen && PickerMode == PickerMode.Dialog)
            {
                dialogPage = dialogPage ?? CreateDialogPage();
                ((Label)((StackLayout)dialogPage.Content).Children[0]).Text = HeaderText;
                ShowValue();
                await navigation.PushModalAsync(dialogPage, false);
            }
            else if (!isOpen && navigation.ModalStack.LastOrDefault() is ContentPage page && page == dialogPage)
            {
                await navigation.PopModalAsync(false);
            }
        }

        private ContentPage CreateDialogPage()
        {
            var okButton = new Button { Text = "OK" };
            okButton.Clicked += (sender, e) =>
            {
                if (TrySelect(entry.Text))
                {
                    IsOpen = false;
                    OkCommand?.Execute(null);
                }
            };
            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.Clicked += (sender, e) => IsOpen = false;
            var page = new ContentPage { Content = new StackLayout { Children = { new Label(), entry, okButton, cancelButton } } };
            // Shown over the page below, which stays in view; leaving it by the back button closes the picker.
            page.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.ModalPresentationStyleProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle.OverFullScreen);
            page.Disappearing += (sender, e) => IsOpen = false;
            return page;
        }
    }
}
