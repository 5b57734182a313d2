namespace FenveRia.ViewModels.Database
{
	/// <summary>
	/// Enums defining the supported languages
	/// </summary>
	public enum Language
	{
		/// <summary>
		/// Member names are two-letter ISO 639-1 codes, with en as value 0.
		/// </summary>
		en,
		de,
		es,
		fr,
		it,
		ru,
		pt,
		zh
	}
}
