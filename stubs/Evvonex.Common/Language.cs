// Stand-in for Evvonex.Localization.Language of the product family's common library: a user-interface language, named by its culture ("en-US").
namespace Evvonex.Localization
{
	public class Language
	{
		public Language(string culture) { Culture = culture; }
		public string Culture { get; }
		public override bool Equals(object obj) => obj is Language other && other.Culture == Culture;
		public override int GetHashCode() => (Culture ?? "").GetHashCode();
		public override string ToString() => Culture;
	}
}
