// Stand-in for Syncfusion's SfAvatarView (Syncfusion.Core.XForms): a view showing a picture or a stock avatar.
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    /// <summary>
    /// A round picture: <see cref="ImageSource"/> when <see cref="ContentType"/> is Custom, otherwise the stock
    /// <see cref="AvatarCharacter"/>.
    /// </summary>
    public class SfAvatarView : View
    {
        public static readonly BindableProperty AvatarCharacterProperty = BindableProperty.Create(nameof(AvatarCharacter), typeof(AvatarCharacter), typeof(SfAvatarView), default(AvatarCharacter));
        public static readonly BindableProperty ContentTypeProperty = BindableProperty.Create(nameof(ContentType), typeof(ContentType), typeof(SfAvatarView), default(ContentType));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SfAvatarView));
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfAvatarView), 0d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfAvatarView), 0d);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfAvatarView), false);

        /// <summary>
        /// The stock avatar shown when <see cref="ContentType"/> is AvatarCharacter.
        /// </summary>
        public AvatarCharacter AvatarCharacter
        {
            get => (AvatarCharacter)GetValue(AvatarCharacterProperty);
            set => SetValue(AvatarCharacterProperty, value);
        }

        /// <summary>
        /// What the avatar shows.
        /// </summary>
        public ContentType ContentType
        {
            get => (ContentType)GetValue(ContentTypeProperty);
            set => SetValue(ContentTypeProperty, value);
        }

        /// <summary>
        /// The picture shown when <see cref="ContentType"/> is Custom.
        /// </summary>
        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// The border width.
        /// </summary>
        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        /// <summary>
        /// The corner rounding.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Whether a shadow is drawn.
        /// </summary>
        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }
    }
}
