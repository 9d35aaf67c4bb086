// Stands in for the maker's framework: extension methods (MfUnity.Extensions and the global ones) and
// the small global helpers that the scripts call (CoroutineRunner, UnixyPath, ColorUtil, EmptyArray,
// BundleVersionUtil).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MfUnity.Extensions
{
	public static class MfExtensions
	{
		public static void SafeInvoke(this Action action)
		{
			if (action != null)
				action();
		}

		public static void SafeInvoke<T>(this Action<T> action, T arg)
		{
			if (action != null)
				action(arg);
		}

		/// <summary>default(T) when the index is out of range.</summary>
		public static T GetOrDefault<T>(this IList<T> list, int index)
		{
			return index >= 0 && index < list.Count ? list[index] : default(T);
		}

		public static bool IsValidIndex<T>(this T[] array, int index)
		{
			return array != null && index >= 0 && index < array.Length;
		}

		public static T GetRandomItem<T>(this IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public static T FindNoLinq<T>(this IList<T> list, Predicate<T> match)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (match(list[i]))
					return list[i];
			}
			return default(T);
		}

		public static V GetOrCreate<K, V>(this IDictionary<K, V> dict, K key, Func<V> create)
		{
			V value;
			if (!dict.TryGetValue(key, out value))
				dict[key] = value = create();
			return value;
		}

		public static string Fmt(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>Where the child sits inside the scroll's content.</summary>
		public static Vector2 ChildPosInContentRect(this ScrollRect scroll, GameObject child)
		{
			Vector2 position = Vector2.zero;
			for (Transform t = child.transform; t != null && t != scroll.content; t = t.parent)
				position += ((RectTransform)t).anchoredPosition;
			return position;
		}

		/// <summary>Scrolls the content over the duration until the child is at its top.</summary>
		public static IEnumerator ScrollToChildCoroutine(this ScrollRect scroll, GameObject child, float duration)
		{
			float start = scroll.content.anchoredPosition.y;
			float target = -scroll.ChildPosInContentRect(child).y;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				scroll.content.anchoredPosition = new Vector2(scroll.content.anchoredPosition.x, Mathf.Lerp(start, target, t / duration));
				yield return null;
			}
			scroll.content.anchoredPosition = new Vector2(scroll.content.anchoredPosition.x, target);
		}
	}
}

public static class GlobalImageExtensions
{
	/// <summary>Shows the sprite once it has arrived.</summary>
	public static void SetSprite(this Image image, IAsyncToken<Sprite> sprite)
	{
		sprite.OnSucceeded(loaded =>
		{
			if (image)
				image.sprite = loaded;
		});
	}
}

public static class GlobalDictionaryExtensions
{
	public static V GetOrDefault<K, V>(this IDictionary<K, V> dict, K key, V defaultValue = default(V))
	{
		V value;
		return dict.TryGetValue(key, out value) ? value : defaultValue;
	}
}

/// <summary>Runs coroutines that belong to no set, on a hidden object of its own.</summary>
public static class CoroutineRunner
{
	private sealed class Runner : MonoBehaviour { }

	private static Runner Host;

	private static Runner Get()
	{
		if (!Host)
			Host = new GameObject("[CoroutineRunner]").AddComponent<Runner>();
		return Host;
	}

	public static void StartCoroutine(string name, IEnumerator routine)
	{
		Get().StartCoroutine(routine);
	}

	public static void NextFrame(Action action)
	{
		Get().StartCoroutine(WaitAFrame(action));
	}

	private static IEnumerator WaitAFrame(Action action)
	{
		yield return null;
		action();
	}

	public static void WwwGet(string url, Action<WWW> onDone)
	{
		Get().StartCoroutine(Fetch(new WWW(url), onDone));
	}

	private static IEnumerator Fetch(WWW www, Action<WWW> onDone)
	{
		while (!www.isDone)
			yield return null;
		onDone(www);
	}
}

public static class UnixyPath
{
	public static string Combine(params string[] parts)
	{
		return string.Join("/", parts);
	}
}

public static class ColorUtil
{
	/// <summary>Reads #RRGGBB or #RRGGBBAA; anything else gives false and a zero colour.</summary>
	public static bool TryParseHtmlColor(string html, out Color color)
	{
		color = new Color();
		uint value;
		if (html == null || !html.StartsWith("#") || (html.Length != 7 && html.Length != 9)
			|| !uint.TryParse(html.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			return false;
		if (html.Length == 7)
			value = value << 8 | 0xFF;
		color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
		return true;
	}
}

public static class EmptyArray<T>
{
	public static readonly T[] Inst = new T[0];
}

public static class BundleVersionUtil
{
	/// <summary>Compares dotted version numbers part by part; a missing part counts as 0.</summary>
	public static int CompareBundleVersions(string a, string b)
	{
		string[] left = a.Split('.');
		string[] right = b.Split('.');
		for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
		{
			int l = i < left.Length ? int.Parse(left[i], CultureInfo.InvariantCulture) : 0;
			int r = i < right.Length ? int.Parse(right[i], CultureInfo.InvariantCulture) : 0;
			if (l != r)
				return l.CompareTo(r);
		}
		return 0;
	}
}
