/*
 * Builds a list that pairs each value of an enum type with its translated text from the injected
 * Localizator, in the order Enum.GetValues returns the values, ready for binding as selectable
 * items.
 */
using GALLANIX.Localization;
using GALLANIX.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTALIA.Utilities
{
	public class EnumUtilities
	{
		private Localizator _localizator;
		
		public EnumUtilities(Localizator localizator)
		{
			_localizator = localizator;
		}

		public List<EnumItem<T>> GetEnumList<T>() where T : struct, IConvertible
		{
			var list = new List<EnumItem<T>>();
			
			foreach(T type in Enum.GetValues(typeof(T)).Cast<T>())
			{
				list.Add(new EnumItem<T>(type, _localizator.GetTranslationForEnum(type)));
			}

			return list;
		}
	}
}
