using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PrinoLix {
	public class UrlBuilder {
		#region Constants
		private const string LOG_TAG = "[UrlBuilder] ";
		#endregion


		#region Types
		private enum EPart : int {
			NULL	= 0,
			SCHEME,
			AUTH,
			PATH,
			QUERY,
		}
		#endregion


		#region Private Fields
		private StringBuilder _sb			= new StringBuilder();
		private EPart _lastPart			= EPart.NULL;
		#endregion


		#region Public Functions
		public void Reset() {
			_lastPart = EPart.NULL;
			_sb?.Clear();
		}

		public UrlBuilder SetUrl(string url) {
			_lastPart	= GetLastPart(url);
			_sb			= new StringBuilder(url);
			return this;
		}
		
		public UrlBuilder AppendScheme(string scheme) {
			if(_lastPart != EPart.NULL)
				throw new Exception("Wrong order - Scheme (Auth) (Path*) (Query*), where * means repeatable");
			_lastPart	= EPart.SCHEME;
			_sb?.Append(scheme);
			return this;
		}

		public UrlBuilder AppendAuthority(string host, string user = null, int port = -1) {
			if(_lastPart == EPart.NULL)
				AppendScheme("https://");
			if(_lastPart != EPart.SCHEME)
				throw new Exception("Wrong order - Scheme [Auth] (Path*) (Query*), where * means repeatable");
			_lastPart	= EPart.AUTH;
			if(user != null) {
				_sb?.Append(user);
				_sb?.Append('@');
			}
			_sb?.Append(host);
			if(port != -1) {
				_sb?.Append(':');
				_sb?.Append(port);
			}
			return this;
		}
		
		public UrlBuilder AppendPath(string path) {
			if(_lastPart == EPart.QUERY)
				throw new Exception("Wrong order - Scheme (Auth) (Path*)* (Query*), where * means repeatable");
			_lastPart	= EPart.PATH;
			if(!path.StartsWith("/")) {
				_sb?.Append('/');
			}
			if(path.EndsWith("/")) {
				path			= path.Substring(0, path.Length - 1);
			}
			_sb?.Append(path);
			return this;
		}
		
		public UrlBuilder AppendQuery(string key, string value, bool doUrlEncode = true) {
			_lastPart	= EPart.QUERY;
			if(doUrlEncode) {
				value		= UrlEncode(value);
			}
			if(key.EndsWith("?")) {
				key			= key.Substring(0, key.Length - 1);
				_sb?.Append('?');
			}
			else if(key.StartsWith("?")) {
				key			= key.Substring(1);
				_sb?.Append('?');
			}
			else {
				_sb?.Append('&');
			}
			_sb?.Append(key);
			_sb?.Append('=');
			_sb?.Append(value);
			return this;
		}
		
		public override string ToString() {
			return _sb.ToString();
		}
		#endregion


		#region Private Functions (Utility)
		private static EPart GetLastPart(string url) {
			if(url == null || url.Length == 0) {
				return EPart.NULL;
			}

			const string PARSER_REGEX
				= "^(https?)://([^/?:]+)(:[0-9]+)?([^?]+)?(\\?.+)?$";
			Match urlMatcher			= Regex.Match(url, PARSER_REGEX);
			if(urlMatcher.Success) {
				string query			= urlMatcher.Groups[5].Value;
				if(query != null && query.Length > 0) {
					return EPart.QUERY;
				}
				
				string path				= urlMatcher.Groups[4].Value;
				if(path != null && path.Length > 0) {
					return EPart.PATH;
				}
				
				string host				= urlMatcher.Groups[2].Value;
				if(host != null && host.Length > 0) {
					return EPart.AUTH;
				}
				
				string scheme			= urlMatcher.Groups[1].Value;
				if(scheme != null && scheme.Length > 0) {
					return EPart.SCHEME;
				}
			}

			#if UNITY_EDITOR
			UnityEngine.Debug.LogWarning(LOG_TAG + "Failed to retrieve last part of URL: " + url);
			#endif
			return EPart.NULL;
		}

		private static string UrlEncode(string str) {
			return UnityEngine.Networking.UnityWebRequest.EscapeURL(str);
		}
		#endregion
	}
}
