using LorroDex;
using UnityEngine;

/// <summary>
/// The start: the boot object of the first scene. It reads the build config, sets the language,
/// creates the SDK and HTTP objects, starts the Lua host and updates it and the socket every frame.
/// </summary>
public class AppBoot : MonoBehaviour
{
    public static AppBoot instance;

    /// <summary>
    /// The root canvas of the UI, set in the scene.
    /// </summary>
    public GameObject RootUI;

    public SLuaMoudule slua;
    public SoundManager sound;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        GameConfig.Init();
        string language = GameConfig.LanguageDefault;
        TextAsset text = LoadTools.LoadTextAsset("Language", language);
        Localization.Set(language, text == null ? string.Empty : text.text);

        sound = gameObject.AddComponent<SoundManager>();
        gameObject.AddComponent<HttpComponent>();
        // The Java side answers by the name of this object.
        new GameObject("SdkTool").AddComponent<SdkTool>();

        slua = new SLuaMoudule(OnLuaTick, OnLuaComplete);
    }

    void OnLuaTick(int progress)
    {
    }

    void OnLuaComplete()
    {
        Debug.Log("Lua started");
    }

    void Update()
    {
        // What the socket received is handed to SLuaMoudule's queues first.
        SocketHelper.GetInstance().Update();
        slua.Update();
    }
}
