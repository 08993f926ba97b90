/*
 * Keeps a type name and, each time FullType is set, derives ShortType as the part after the last
 * dot; for example, System.Text.StringBuilder gives StringBuilder.
 */
namespace TierGenerator.Common.Util.Model
{
	public class Declaration
	{
		private string fullType;
		private string shortType;

		public Declaration()
		{
		}

		public string FullType
		{
			get { return fullType; }
			set
			{
				fullType = value;
				SetShortDeclaration();
			}
		}

		public string ShortType
		{
			get { return shortType; }
		}

		private void SetShortDeclaration()
		{
			string[] subs = fullType.Split('.');
			shortType = subs[subs.Length - 1];
		}
	}
}
