using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "Menu", intro and outro prefabs, as the editor would hold them.
/// </summary>
public static class MenuPrefabs
{
    public static GameObject BuildMenu()
    {
        GameObject root = Build.Asset("Menu");
        Build.Add<SpriteRenderer>("Background", root).gameObject.AddComponent<MenuBackgroundScript>();
        Camera menuCamera = Build.Add<Camera>("MenuCamera", root);
        menuCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        menuCamera.gameObject.AddComponent<MenuCamera>();
        Camera levelSelectCamera = Build.Add<Camera>("LevelSelectCamera", root);
        levelSelectCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        levelSelectCamera.gameObject.AddComponent<LevelSelectCamera>();
        return root;
    }

    public static GameObject BuildIntro()
    {
        return BuildCutscene("Intro", "INTRO_VOICE");
    }

    public static GameObject BuildOutro()
    {
        return BuildCutscene("Outro", "OUTRO_VOICE");
    }

    /// <summary>
    /// The cutscene's clip, as animation events: a voice line, a sound, the music fade at 4.5 s
    /// and the end at 5.5 s.
    /// </summary>
    static GameObject BuildCutscene(string name, string voiceKey)
    {
        GameObject root = Build.Asset(name);
        Build.Add<Camera>("Camera", root).gameObject.AddComponent<IntroOutroCamera>();
        Build.Add<Camera>("FirstCamera", root).gameObject.AddComponent<IntroOutroFirstCamera>();
        Build.Add<TextMesh>("Subtitle", root).gameObject.AddComponent<MeshRenderer>();
        root.AddComponent<IntroOrOutroScript>().sounds = new List<AudioClip> { new AudioClip() };
        Animator animator = root.AddComponent<Animator>();
        animator.AddEvent(DefaultState.Parameter, true, 0.5f, "PlayVoice", voiceKey);
        animator.AddEvent(DefaultState.Parameter, true, 1f, "PlaySound", 0);
        animator.AddEvent(DefaultState.Parameter, true, 4.5f, "MusicFade");
        animator.AddEvent(DefaultState.Parameter, true, 5.5f, "IntroFinished", 0);
        root.AddComponent<DefaultState>();
        return root;
    }

    /// <summary>
    /// Stands in for the Animator playing its default state once enabled, which the stand-in
    /// Animator does not do: it sets the trigger the cutscene's events hang on.
    /// </summary>
    public class DefaultState : MonoBehaviour
    {
        public const string Parameter = "play";

        void Start()
        {
            GetComponent<Animator>().SetTrigger(Parameter);
        }
    }
}
