using System.Net;

namespace RenteVio.Geryon
{
	/// <summary>
	/// Model that contains the Result or the Error but never both
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class HttpCallerResult<T>
	{
		public T Result;
		/// <summary>
		/// Error is a struct, so ErrorResult is never null; when unset its Code is 0.
		/// </summary>
		public Error ErrorResult;
		public struct Error
		{
			public HttpStatusCode Code;
			public string Message;
		}
	}
}
