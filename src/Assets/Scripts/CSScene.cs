/*
 * Per-scene hub found through the "Scene" tag. It holds the UI and character references, the
 * speaker registry, and the CSSceneState and CSItemsState that carry game progress. Start creates
 * the options and items, then forces a SceneTransition after a few frames if no loader has run
 * one. LoadNewScene and LoadFromXml hand state to the next scene's CSScene and call its
 * SceneTransition. That call restores the interactables and sets the flag that other components
 * poll through IsSceneTransitionDone.
 */
using System;
using Mono.Xml;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CSScene : MonoBehaviour
{    
    public CSInteractUI interactUI;
    public CSCharacterController mainCharacter;
    public CSItemsUI itemsUI;
    public CSConversationsUI conversationUI;
    public CSAmbientSoundControl ambiendSoundControl;

    public string sceneName;
    public string language = "English";
    public Texture loadBackgroundTexture;

    /// <summary>
    /// This reference is handed on to the next scene by LoadNewSceneCoroutine, not cloned.
    /// </summary>
    CSSceneState internalState = new CSSceneState();
    CSItemsState internalItems;
    SortedDictionary<string, CSCharacterController> speakers = new SortedDictionary<string, CSCharacterController>();
    bool isSceneTransitionDone;
    string prevSceneName = string.Empty;
    CSOptions _options;

    public string previousSceneName
    {
        get
        {
            return prevSceneName;
        }
    }

    public bool IsSceneTransitionDone()
    {
        return isSceneTransitionDone;
    }

    public bool HasPreviousScene()
    {
        return !string.IsNullOrEmpty(prevSceneName);
    }

    public CSSceneState state
    {
        get
        {
            return internalState;
        }
    }

    public CSItemsState items
    {
        get
        {
            return internalItems;
        }
    }

    public CSOptions options
    {
        get
        {
            return _options;
        }
    }

    IEnumerator Start()
    {
        _options = new CSOptions();
        internalItems = new CSItemsState(internalState);
        if (mainCharacter != null)
            RegisterSpeaker("Peter Frog", mainCharacter);

        // Waits one frame at a time until conversationUI is assigned, then initialises the UIs.
        while (conversationUI == null)
            yield return null;
        print("Conversation UI set");
        conversationUI.Init(this, sceneName, language);
        itemsUI.Init(this);

        // The three-frame wait gives a loader coroutine time to install state and run
        // SceneTransition. If none has, the scene rebuilds its items from its own state and
        // transitions itself.
        yield return null;
        yield return null;
        yield return null;
        if (!isSceneTransitionDone)
        {
            print("FORCE SCENE TRANSITION");
            internalItems = new CSItemsState(internalState);
            SceneTransition();
            print ("DONE");
        }
        yield return null;
        yield break;
    }

    public void RegisterSpeaker(string name, CSCharacterController controller)
    {
        // A duplicate name is ignored and the first controller kept.
        if (!speakers.ContainsKey(name))
            speakers.Add(name, controller);
    }

    public CSCharacterController GetSpeaker(string name)
    {
        CSCharacterController c;
        if (speakers.TryGetValue(name, out c))
            return c;
        return null;
    }

    void SceneTransition()
    {
        // FindObjectsOfTypeAll also returns inactive objects, and their LoadData calls Start
        // itself. The done flag is set only after every object and the item bar are updated.
        UnityEngine.Object[] interactables = Resources.FindObjectsOfTypeAll(typeof(CSInteractableObject));
        foreach (CSInteractableObject interactable in interactables)
            interactable.LoadData();        
        itemsUI.UpdateItems();
        isSceneTransitionDone = true;
    }

    void SceneTransitionOut()
    {
        state.SaveObjectStates();
    }

    public Coroutine LoadNewScene(string name, bool newGame = false)
    {
        return Coroutiner.StartCoroutine(LoadNewSceneCoroutine(name, newGame));
    }

    IEnumerator LoadNewSceneCoroutine(string name, bool newGame = false)
    {        
        // Interactable fields are written to the state before the level changes. The state, items
        // and ambient sound references are kept in locals so they can be handed to the next scene.
        SceneTransitionOut();
        CSSceneState sState = internalState;
        CSItemsState iState = internalItems;
        CSAmbientSoundControl sc = ambiendSoundControl;

        print("Wating for scene");
        Application.LoadLevel(name);
        while (Application.isLoadingLevel)
        {
            Debug.Log("Loading level ...");
            yield return null;
        }
        print("Scene loaded");

        // A new game skips the handoff and keeps the new scene's fresh state. Otherwise the new
        // scene receives the old state and the previous scene name used by spawn points, restores
        // its objects and autosaves.
        if (!newGame)
        {
            CSScene newScene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
            print("Got new scene" + newScene.sceneName);
            newScene.internalState = sState;
            newScene.internalItems = iState;
            newScene.prevSceneName = sceneName;
            newScene.ambiendSoundControl = sc;
            newScene.SceneTransition();
            Autosave();
        }
        yield return null;
    }

    public void Autosave()
    {
        state.SaveXml("Autosave.xml");
    }

    public static Coroutine LoadFromXml(string filename)
    {
        return Coroutiner.StartCoroutine(LoadFromXmlCoroutine(filename));
    }

    /// <summary>
    /// Builds state from the save file and loads the scene it names. After one frame, the new
    /// CSScene receives that state, the saved character position and items rebuilt from the state's
    /// Inventory keys.
    /// </summary>
    public static IEnumerator LoadFromXmlCoroutine(string filename)
    {        
        CSSceneState state = new CSSceneState();
        state.LoadXml(filename);        

        print("Wating for scene");
        Application.LoadLevel(state.currentSceneName);
        yield return null;
        print("Scene loaded");
        CSScene newScene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        print("Got new scene" + newScene.sceneName);
        newScene.internalState = state;
        newScene.mainCharacter.transform.position = state.xmlCharacterPosition;
        newScene.internalItems = new CSItemsState(state);
        newScene.itemsUI.UpdateItems();
        // With "Load Game" as the previous name, only spawn points with that trigger move the
        // character from its saved position.
        newScene.prevSceneName = "Load Game";
        newScene.SceneTransition();
        yield return null;
    }
}
