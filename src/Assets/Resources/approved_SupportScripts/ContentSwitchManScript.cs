/*
 * Swaps the textures on shared materials to match a resolution tier chosen from the screen size,
 * then refreshes every sprite, screen placement and font switcher in the scene. LoadMenuContent
 * and LoadLevelContent build a material list and pass it, with the font list, to LoadContent, and
 * both return early unless Enabled is set. LoadContent turns each configured asset path into a
 * Resources key and sets font textures directly. Material textures go through the loadedAssets
 * cache, which persists between calls so textures still wanted are reused and the rest are
 * unloaded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Content switch man script.
/// </summary>
public class ContentSwitchManScript : MonoBehaviour {
	
	/// <summary>
	/// Tiers chosen by the ContentType property; each MaterialInfo or FontInfo holds one path per
	/// tier.
	/// </summary>
	public enum EContentType
	{
		SD,
		HD,
		SuperHD
	}
	
	[System.Serializable]
	public class MaterialInfo
	{
		public Material Material;
		public string TexturePathSD;
		public string TexturePathHD;
		public string TexturePathSuperHD;
	}
	
	[System.Serializable]
	public class FontInfo
	{
		public Material Material;
		public string TexturePathSD;
		public string TexturePathHD;
		public string TexturePathSuperHD;
	}
	
	[System.Serializable]
	public class ThemeMaterials
	{
		public MaterialInfo[] MaterialsInfo;
	}
	
	public MaterialInfo[] MenuMaterials;
	public MaterialInfo[] LevelMaterials;
	public ThemeMaterials[] ThemeSpecificMaterials;
	public FontInfo[] Fonts;
	
	public string TexturesPathSD = "Resources/Textures/SD/";
	public string TexturesPathHD = "Resources/Textures/HD/";
	public string TexturesPathSuperHD = "Resources/Textures/SuperHD/";
	
	public string FontsPathSD = "Resources/Fonts/SD/";
	public string FontsPathHD = "Resources/Fonts/HD/";
	public string FontsPathSuperHD = "Resources/Fonts/SuperHD/";
	
	public bool Enabled;
	
	/// <summary>
	/// Returns the font folder for the current tier, falling back to the SD folder for any value
	/// outside the three tiers.
	/// </summary>
	public string FontsPath
	{
		get
		{
			if (ContentType == EContentType.SD)
			{
				return FontsPathSD;
			}
			else
			if (ContentType == EContentType.HD)
			{
				return FontsPathHD;
			}
			else
			if (ContentType == EContentType.SuperHD)
			{
				return FontsPathSuperHD;
			}
			else
			{
				return FontsPathSD;
			}
		}
	}
	
	public bool BuildMaterialInfos()
	{
		return true;
	}
	
	/// <summary>
	/// Depth-first walk from a transform through all its descendants, recomputing sprite UVs and
	/// camera, re-placing screen-anchored objects and restarting font switchers so they pick up the
	/// new textures.
	/// </summary>
	private static void RecoursiveUpdate(Transform parentTransform, FontInfo[] fontsInfo)
	{
		SpriteRoot sprite = parentTransform.GetComponent<SpriteRoot>();
		if (sprite != null)
		{
			sprite.CalcPixelToUV();
			sprite.UpdateUVs();
			sprite.SetCamera();
		}
		
		EZScreenPlacement screenPlacement = parentTransform.GetComponent<EZScreenPlacement>();
		if (screenPlacement != null)
		{
			screenPlacement.PositionOnScreen();
		}

		FontContentSwitcherScript fontContentSwitcher = parentTransform.GetComponent<FontContentSwitcherScript>();
		if (fontContentSwitcher != null)
		{
			fontContentSwitcher.ForceStart();
		}
		
		for(int i = 0; i < parentTransform.GetChildCount(); ++i)
		{
			RecoursiveUpdate(parentTransform.GetChild(i), fontsInfo);
		}
	}

	/// <summary>
	/// Keyed by Resources path without prefix or extension, and kept across LoadContent calls so
	/// textures shared by menu and level stay loaded.
	/// </summary>
	private Dictionary<string, Texture> loadedAssets = new Dictionary<string, Texture>();

	/// <summary>
	/// On Android and Windows the tier comes from AndroidFixes. Elsewhere only the width counts:
	/// 1024 gives SuperHD, 480 gives SD, and 600 through 768 give HD.
	/// </summary>
	private EContentType ContentType
	{
		get
		{
			EContentType contentType = EContentType.SD;

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
			{
				contentType = AndroidFixes.getContentTypeViaScreen(Screen.width, Screen.height);
			}
			else
			{
				if (Screen.width > 768)
				{
					contentType = EContentType.SuperHD;
				}
				else
				if (Screen.width < 600)
				{
					contentType = EContentType.SD;
				}
				else
				{
					contentType = EContentType.HD;
				}
			}

			return contentType;
		}
	}
	
	private void LoadContent(MaterialInfo[] MaterialsInfo, FontInfo[] fontsInfo)
	{
		string PreStr = "Assets/Resources/";
		
		EContentType contentType = ContentType;
		
		Dictionary<string, List<Material>> loadAssets = new Dictionary<string, List<Material>>();

		foreach(FontInfo a in fontsInfo)
		{
			string ext = ".tga";

			
			string dictStr = string.Empty;
			switch(contentType)
			{
			case EContentType.SD:
				dictStr = a.TexturePathSD;
				break;
			case EContentType.HD:
				dictStr = a.TexturePathHD;
				break;
			case EContentType.SuperHD:
				dictStr = a.TexturePathSuperHD;
				break;
			}

			// Strips the 17-character prefix and 4-character extension, e.g.
			// "Assets/Resources/Fonts/HD/a.tga" becomes "Fonts/HD/a". A path shorter than 21
			// characters makes Substring throw.
			dictStr = dictStr.Substring(PreStr.Length, dictStr.Length - PreStr.Length - ext.Length);
			
			print("load font: " + dictStr);

			// Font textures are loaded on every call and bypass the cache; a failed load is logged
			// and still assigned as null.
			Texture texture = Resources.Load(dictStr) as Texture;
			if (texture == null)
			{
				print("font error");
			}
			a.Material.mainTexture = texture; 
		}
		
		foreach(MaterialInfo a in MaterialsInfo)
		{
			string ext = ".png";
			
			string dictStr = string.Empty;
			switch(contentType)
			{
			case EContentType.SD:
				dictStr = a.TexturePathSD;
				break;
			case EContentType.HD:
				dictStr = a.TexturePathHD;
				break;
			case EContentType.SuperHD:
				dictStr = a.TexturePathSuperHD;
				break;
			}

			print("need to load: " + dictStr);

			dictStr = dictStr.Substring(PreStr.Length, dictStr.Length - PreStr.Length - ext.Length);

			// Groups materials by key so a texture shared by several materials is loaded once.
			if (!loadAssets.ContainsKey(dictStr))
			{
				loadAssets.Add(dictStr, new List<Material>());
			}
			loadAssets[dictStr].Add(a.Material);
		}


		// Builds a new cache instead of removing entries while enumerating, which would throw;
		// textures absent from this request are unloaded.
		Dictionary<string, Texture> newDict = new Dictionary<string, Texture>();
		
		foreach(KeyValuePair<string, Texture> pair in loadedAssets)
		{
			if (!loadAssets.ContainsKey(pair.Key))
			{
				print("unload asset: " + pair.Key);
				Resources.UnloadAsset(pair.Value);
			}
			else
			{
				newDict.Add(pair.Key, pair.Value);
			}
		}
		
		loadedAssets = newDict;

		
		foreach(KeyValuePair<string, List<Material>> pair in loadAssets)
		{
			Texture texture = null;
			
			if (loadedAssets.ContainsKey(pair.Key))
			{
				print("use existing asset: " + pair.Key);
				texture = loadedAssets[pair.Key];
			}
			else
			{
				print("loading asset: " + pair.Key);
				Texture loadedTexture = Resources.Load(pair.Key) as Texture;
				
				// The result is cached even when the load returned null.
				loadedAssets[pair.Key] = loadedTexture;
				
				texture = loadedTexture;
			}
			
			foreach(Material material in pair.Value)
			{
				material.mainTexture = texture;
			}
		}
		
		UnityEngine.Object[] gameObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		
		foreach(UnityEngine.Object go in gameObjects)
		{
			GameObject gameObj = go as GameObject;
			if (gameObj == null)
			{
				continue;
				
			}

			// Only root objects start the walk, so each transform is visited once.
			if (!gameObj.transform.parent)
			{
				RecoursiveUpdate(gameObj.transform, fontsInfo);
			}
		}
	}
	
	public void LoadMenuContent()
	{
		if (!Enabled)
		{
			print("Enable is false");
			return;
		}
		
		LoadContent(MenuMaterials, Fonts);
	}

	private static ContentSwitchManScript m_Instance;

	/// <summary>
	/// On first access, takes the component from the prefab asset loaded from Resources rather than
	/// from a scene instance. A missing prefab makes this throw.
	/// </summary>
	public static ContentSwitchManScript Instance
	{
		get {
			if (m_Instance == null)
			{
				GameObject csPrefab = Resources.Load("ContentSwitcherPrefab") as GameObject;

				m_Instance = csPrefab.GetComponent<ContentSwitchManScript>();
			}

			return m_Instance;
		}
		
		
	}

	public void LoadLevelContent(int theme)
	{
		if (!Enabled)
		{
			return;
		}
		
		print("load level content check");
		
		
		// theme indexes ThemeSpecificMaterials and must be in range. The array holds the level
		// materials first, then that theme's materials.
		MaterialInfo[] info = new MaterialInfo[LevelMaterials.Length + ThemeSpecificMaterials[theme].MaterialsInfo.Length];
		
		int i = 0;
		foreach(ContentSwitchManScript.MaterialInfo a in LevelMaterials)
		{
			info[i] = a;
			++i;   
		}
		
		foreach(ContentSwitchManScript.MaterialInfo a in ThemeSpecificMaterials[theme].MaterialsInfo)
		{
			info[i] = a;
			++i;
			
		}
		
		LoadContent(info, Fonts);
	}


}
