// Stand-in for the Unity engine's WWW: real HTTP through HttpClient. A coroutine that yields it resumes once
// the request is done (the frame waits for it, at most ten seconds).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string field, string value) { fields.Add(new KeyValuePair<string, string>(field, value)); }
		public void AddField(string field, int value) { AddField(field, value.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> task;
		string err;
		byte[] data;
		public readonly string url;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
		WWW(string url, HttpContent post)
		{
			this.url = url;
			task = Fetch(url, post);
		}

		static async Task<byte[]> Fetch(string url, HttpContent post)
		{
			HttpResponseMessage r = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post);
			r.EnsureSuccessStatusCode();
			return await r.Content.ReadAsByteArrayAsync();
		}

		internal void Wait()
		{
			if (data != null || err != null) return;
			try
			{
				if (!task.Wait(TimeSpan.FromSeconds(10))) err = "timeout";
				else data = task.Result;
			}
			catch (AggregateException e) { err = e.InnerException.Message; }
		}

		public string error { get { Wait(); return err; } }
		public byte[] bytes { get { Wait(); return data ?? new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// This is a blank 1×1 texture named after the URL whatever bytes came back, where Unity
		/// decodes PNG or JPG data into the image.
		/// </summary>
		public Texture2D texture { get { return bytes.Length > 0 ? new Texture2D(1, 1) { name = url } : null; } }
	}
}
