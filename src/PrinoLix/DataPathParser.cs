namespace PrinoLix
{
	public static class DataPathParser
	{
		/// <summary>
		/// The index of an element written as "[3]"; null for a member name.
		/// </summary>
		public static int? GetIndex(string element)
		{
			if (element != null && element.Length > 2 && element[0] == '[' && element[element.Length - 1] == ']' && int.TryParse(element.Substring(1, element.Length - 2), out int index))
			{
				return index;
			}
			return null;
		}
	}
}
