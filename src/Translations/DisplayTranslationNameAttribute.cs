/*
 * Display-name attribute whose text is MyLang.Language indexed by the given name.
 */
using System.ComponentModel;
using Telbetec.Translations;

namespace Telbetec.Translations
{
	internal sealed class DisplayTranslationNameAttribute : DisplayNameAttribute
	{
		public DisplayTranslationNameAttribute(string name) : base(MyLang.Language[name])
		{
		}
	}
}
