using Cysharp.Threading.Tasks;
using UnityEngine;

public class LorrorixGameLoader : MonoBehaviour
{
    public static LorrorixGameLoader Instance;

	/// <summary>
	/// The first instance survives scene loads and any later copy destroys its own GameObject.
	/// </summary>
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Returns null when the bundle file cannot be loaded; the prefab must be named "ILorrorixGame"
	/// and carry an ILorrorixGame component.
	/// </summary>
	public async UniTask<ILorrorixGame> LoadGame(string bundlePath, int gameId, eGamePlatform p, Transform parent)
	{
		//Load AssetBundle
		AssetBundle assetBundle = AssetBundle.LoadFromFile(bundlePath);
		if (assetBundle == null)
		{
			Debug.Log("Failed to load AssetBundle! : " + bundlePath);
		
			return null;
		}
        var go = GameObject.Instantiate(assetBundle.LoadAsset<GameObject>("ILorrorixGame"), parent);
        var game = go.GetComponent<ILorrorixGame>();
        
        // The game keeps the bundle so it can unload it itself when it ends.
        game.SetBundle(assetBundle);
        
        return game;    
    }

    /// <summary>
    /// Each call loads the file again; this loader keeps no reference to the returned bundle.
    /// </summary>
    public AssetBundle GetAssetBundle(string bundlePath)
    {
        return AssetBundle.LoadFromFile(bundlePath);
    }
}
