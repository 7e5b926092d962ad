namespace PrinoLix
{
	/// <summary>
	/// A path of elements into an object: member names, and list indices written as "[3]".
	/// </summary>
	public interface IDataPathReadOnly
	{
		int _pNumElements { get; }
		string GetElement(int index);
	}
}
