// Stand-in for the game engine (UnityEngine): WWW and WWWForm over real HTTP, Texture2D, the
// immediate-mode GUI (printed, not drawn) and the Android bridge of a stand-in device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField (string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField (string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}
	}

	/// <summary>
	/// Does its request when it is made: GET, or POST of the form's fields.
	/// </summary>
	public class WWW : IDisposable {
		static HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });

		public byte[] bytes = new byte[0];
		public string error;

		public WWW (string url, WWWForm form = null) {
			try {
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) {
					request.Content = new FormUrlEncodedContent(form.fields);
				}
				HttpResponseMessage response = http.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public Texture2D texture {
			get {
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public void Dispose () {
		}
	}

	public enum TextureFormat {
		ARGB32
	}

	/// <summary>
	/// Keeps PNG bytes: LoadImage takes data with the PNG signature and refuses anything else.
	/// </summary>
	public class Texture2D {
		static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		byte[] png;

		public Texture2D (int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true) {
		}

		public bool LoadImage (byte[] data) {
			if (!data.Take(8).SequenceEqual(signature)) {
				return false;
			}
			png = data;
			return true;
		}

		public byte[] EncodeToPNG () {
			return png;
		}
	}

	/// <summary>
	/// Prints each label, button and texture of an OnGUI pass.
	/// </summary>
	public static class GUI {
		internal static string press;

		public static void Label (Rect position, string text) {
			Debug.Log(text);
		}

		public static bool Button (Rect position, string text) {
			Debug.Log("[" + text.Replace('\n', ' ') + "]");
			if (press == null || !text.Contains(press)) {
				return false;
			}
			press = null;
			return true;
		}

		public static void DrawTexture (Rect position, Texture2D image) {
			Debug.Log("<texture at " + position.x + "," + position.y + ">");
		}
	}

	/// <summary>
	/// The stand-in device: object results are new objects, and Settings.Secure's
	/// getString(resolver, "android_id") gives the device's id, drawn from this machine's name.
	/// </summary>
	public class AndroidJavaObject {
		public T Call<T> (string methodName, params object[] args) {
			return NewObject<T>();
		}

		protected static T NewObject<T> () {
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		string className;

		public AndroidJavaClass (string className) {
			this.className = className;
		}

		public T GetStatic<T> (string fieldName) {
			return NewObject<T>();
		}

		public T CallStatic<T> (string methodName, params object[] args) {
			if (className == "android.provider.Settings$Secure" && methodName == "getString" && "android_id".Equals(args[1])) {
				string id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16).ToLowerInvariant();
				return (T)(object)id;
			}
			return NewObject<T>();
		}
	}
}
