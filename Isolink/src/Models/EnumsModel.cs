/*
 * EnumsModel supplies the option lists that the interface binds to, each made of enum values
 * paired with localized text. Every getter builds a new list on each read, so when LanguageChanged
 * raises PropertyChanged for all of them, bindings read them again and pick up the current
 * language. The model holds no state of its own, and the code that switches the language must call
 * LanguageChanged.
 */
using Sollavex.Gemeinsam.WPF;
using Isolink.Properties;
using WPFLocalizeExtension.Engine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TA2;
using TA2_Calculation;


namespace Isolink.Models
{
	public class EnumsModel : INotifyPropertyChanged
	{
		#region Felder und Properties

		public IList BetonTypenEnumList
		{
			get { return EnumHelper.GetEnumDefinitions<Concrete>(); }
		}

		public IList BetonTypenMitWieTSEnumList
		{
			get { return EnumHelper.GetEnumDefinitions<ConcreteSchichten>(); }
		}

		public IList DaemmstoffArtenEnumList
		{
			get { return EnumHelper.GetEnumDefinitions<DaemmstoffArt>(); }
		}

		public IList RasterTypenEnumList
		{
			get { return EnumHelper.GetEnumDefinitions<RasterTyp>(true); }
		}

		public IList TaRegulationEnumList
		{
			get { return EnumHelper.GetEnumDefinitions<TA2.TaRegulation>(true); }
		}

		public IList SchichtZuweisungEnumList
		{
			get
			{
				// The list for layer assignment is built by hand with three fixed values, each
				// paired with its localized text.
				Dictionary<SchichtZuweisung, string> dict = new Dictionary<SchichtZuweisung, string>();
				dict.Add
					(SchichtZuweisung.Variabel, EnumHelper.GetLocValueFromKeyWithEnumName(SchichtZuweisung.Variabel));
				dict.Add
					(SchichtZuweisung.Fest, EnumHelper.GetLocValueFromKeyWithEnumName(SchichtZuweisung.Fest));
				dict.Add
					(SchichtZuweisung.KeineInnereSchichten, EnumHelper.GetLocValueFromKeyWithEnumName(SchichtZuweisung.KeineInnereSchichten));
				// The result is a list of key/value pairs in insertion order: Variabel, Fest,
				// KeineInnereSchichten.
				return dict.ToList();
			}
		}

		#endregion

		#region Events
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region Methoden

		[System.Diagnostics.CodeAnalysis.SuppressMessage("NDepend.Analysis.ComparingWithNullShouldBeOptimizedAndCouldBeWrittenThisWay", "SuggestUseCoalesceExpression")]
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Each list property is named one by one, so a new list property has to be added here, or
		/// it will keep its old language after a switch.
		/// </summary>
		public void LanguageChanged()
        {
			OnPropertyChanged(nameof(BetonTypenEnumList));
	        OnPropertyChanged(nameof(BetonTypenMitWieTSEnumList));
	        OnPropertyChanged(nameof(DaemmstoffArtenEnumList));
	        OnPropertyChanged(nameof(RasterTypenEnumList));
			OnPropertyChanged(nameof(TaRegulationEnumList));
			OnPropertyChanged(nameof(SchichtZuweisungEnumList));
        }

		#endregion Methoden
	}
}
