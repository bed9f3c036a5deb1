namespace Brirevia.Essentials.Xam.Resources
{
	/// <summary>
	/// Font family names used by the apps' labels.
	/// </summary>
	public static class AppFont
	{
		/// <summary>
		/// The solid icon font, whose characters are listed in <see cref="FA5FreeSolid900IconFont"/>.
		/// </summary>
		public const string AppMediumFontIconSolid = "Font Awesome 5 Free-Solid-900";
	}
}
