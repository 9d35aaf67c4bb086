/*
 * Caches each sprite as a token, keyed by its resource path or URL, so every later request for
 * that key gets the first token, even while its download is still running. FromSet leaves a
 * one-shot set name that the next sprite request reads and clears. Only a request that loads a new
 * key records that key under the set. UnloadSetAssets drops those keys, so they load again when
 * next asked for. Prefabs, effects and materials are loaded fresh on each call and are not kept
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's prefabs, sprites and materials from Resources. A sprite loaded right after
/// FromSet belongs to that set name and is released with UnloadSetAssets; art that the project
/// lacks comes back as a blank sprite.
/// </summary>
public class ResourceCache
{
	/// <summary>
	/// These ids are looked up once, when the class is first used, so callers set material
	/// properties by id instead of by name.
	/// </summary>
	public static readonly int ShaderPropertyShadowColor = Shader.PropertyToID("_ShadowColor");
	public static readonly int ShaderPropertyOutlineColor = Shader.PropertyToID("_OutlineColor");
	public static readonly int ShaderPropertyStripeWidth = Shader.PropertyToID("_StripeWidth");
	public static readonly int ShaderPropertyCircleColor = Shader.PropertyToID("_CircleColor");

	private static readonly ResourceCache _Inst = new ResourceCache();

	public static ResourceCache Inst { get { return _Inst; } }

	private readonly Dictionary<string, IAsyncToken<Sprite>> Sprites = new Dictionary<string, IAsyncToken<Sprite>>();
	private readonly Dictionary<string, List<string>> SpritesBySet = new Dictionary<string, List<string>>();
	private string LoadingForSet;

	public GameObject Create(string path)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			throw new System.IO.FileNotFoundException("No prefab at Resources/" + path);
		}
		return Object.Instantiate(prefab);
	}

	/// <summary>
	/// The next sprite loaded belongs to this set name.
	/// </summary>
	public ResourceCache FromSet(string setName)
	{
		LoadingForSet = setName;
		return this;
	}

	public void UnloadSetAssets(string setName)
	{
		List<string> keys;
		if (SpritesBySet.TryGetValue(setName, out keys))
		{
			foreach (string key in keys)
			{
				Sprites.Remove(key);
			}
			SpritesBySet.Remove(setName);
		}
	}

	public IAsyncToken<Sprite> LoadSprite(bool async, string assetName, string path, string defaultPath)
	{
		// The Resources loads run inside Cached, so the token returned has already succeeded.
		return Cached(path, token =>
		{
			// For example, a deck whose row name has no art under Art/Decks gets
			// Art/Decks/default, and if that is missing too, a blank sprite named after the row.
			Sprite sprite = Resources.Load<Sprite>(path) ?? Resources.Load<Sprite>(defaultPath) ?? Blank(assetName);
			token.Succeed(sprite);
		});
	}

	public IAsyncToken<Sprite> LoadDeckSprite(string deckRowName)
	{
		return LoadSprite(false, deckRowName, UnixyPath.Combine("Art", "Decks", deckRowName), UnixyPath.Combine("Art", "Decks", "default"));
	}

	/// <summary>
	/// Downloads the picture; a failed download gives a blank sprite.
	/// </summary>
	public IAsyncToken<Sprite> LoadSpriteFromURL(string url)
	{
		return Cached(url, token => CoroutineRunner.WwwGet(url, www =>
		{
			Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
			if (texture != null)
			{
				texture.name = url;
			}
			// The sprite covers the whole texture, with its pivot at the bottom-left corner.
			token.Succeed(texture == null ? Blank(url) : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero));
		}));
	}

	private IAsyncToken<Sprite> Cached(string key, System.Action<AsyncToken<Sprite>> load)
	{
		// The set name is taken and cleared before the cache check. It never carries over to a
		// later request, even when this request hits the cache.
		string set = LoadingForSet;
		LoadingForSet = null;
		IAsyncToken<Sprite> cached;
		if (Sprites.TryGetValue(key, out cached))
		{
			return cached;
		}
		AsyncToken<Sprite> token = new AsyncToken<Sprite>();
		// The token is cached before loading starts, so a second request during a download gets
		// the same token instead of starting a second download.
		Sprites[key] = token;
		if (set != null)
		{
			if (!SpritesBySet.ContainsKey(set))
			{
				SpritesBySet[set] = new List<string>();
			}
			SpritesBySet[set].Add(key);
		}
		load(token);
		return token;
	}

	private static Sprite Blank(string name)
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero);
	}

	public Material LoadShaderMaterial(string name, bool shared = false)
	{
		Material material = Resources.Load<Material>(UnixyPath.Combine("Shaders", name));
		if (material == null)
		{
			material = new Material(null);
			material.name = name;
		}
		return material;
	}

	public void CreateEffectAndAttachToParent(string effectName, Transform parent, bool worldPositionStays)
	{
		// Unlike Create, a missing effect is skipped without an error.
		GameObject prefab = Resources.Load<GameObject>(UnixyPath.Combine("Effects", effectName));
		if (prefab != null)
		{
			Object.Instantiate(prefab).transform.SetParent(parent, worldPositionStays);
		}
	}
}
