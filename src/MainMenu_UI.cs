/*
 * Drives the main menu. On enable it loads the Const Managers scene additively behind a loading
 * screen, then fades that screen and finds the SceneManager_Scr and PlayerCoinManager on the
 * object tagged ManagerObj. Buttons do nothing until those references are set. Pressing play loads
 * the overworld and player scenes additively, and once the player scene finishes it shows the coin
 * UI and unloads the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class MainMenu_UI : MonoBehaviour
{
    [SerializeField] private GameObject _menuLoadingScreen;

    AsyncOperation _sceneLoaderOperation;
    AsyncOperation _playSceneLoad;

    SceneManager_Scr _sceneloader;
    GameObject _constManagers_Obj;
    PlayerCoinManager _playerCoinManager_scr;
    bool _buttonsEnabled = false;

    private void OnEnable()
    {
        _sceneLoaderOperation = SceneManager.LoadSceneAsync("Const Managers", LoadSceneMode.Additive);
        StartCoroutine(GetSceneLoader());
    }

    IEnumerator GetSceneLoader()
    {
        _menuLoadingScreen.SetActive(true);

        // Waits for the additive load so the tagged manager object exists before
        // FindGameObjectWithTag runs below; the extra two real-time seconds keep the loading
        // screen visible.
        yield return new WaitUntil(() => _sceneLoaderOperation.isDone);

        yield return new WaitForSecondsRealtime(2f);

        FadeOutLoadingScreen();

        _constManagers_Obj = GameObject.FindGameObjectWithTag("ManagerObj");

        _sceneloader = _constManagers_Obj.GetComponent<SceneManager_Scr>();

        _playerCoinManager_scr = _constManagers_Obj.GetComponent<PlayerCoinManager>();

        // Set last, so PlayButtonPressed cannot reach the cached references while they are still
        // null.
        _buttonsEnabled = true;
    }

    void FadeOutLoadingScreen()
    {
        Image imageComponent = _menuLoadingScreen.GetComponent<Image>();
        SpriteRenderer seedPreviewImageComponent = _menuLoadingScreen.transform.GetChild(0).GetComponent<SpriteRenderer>();

        if (imageComponent != null)
        {
            imageComponent.DOFade(0f, 2f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                _menuLoadingScreen.SetActive(false);
            });

            // The child sprite fades over 1.8 seconds against the image's 2, so it is gone
            // slightly before OnComplete deactivates the whole screen; child 0 must carry a
            // SpriteRenderer.
            seedPreviewImageComponent.DOFade(0f, 1.8f).SetEase(Ease.InExpo);
        }
        else
        {
            Debug.LogError("Image component not found on the specified GameObject.\nAborting Game Load");
            Application.Quit();
        }
    }

    public void PlayButtonPressed()
    {
        if (_buttonsEnabled == false) 
        {
            return;
        }
        // One press starts the game; later presses before the menu unloads are ignored.
        _buttonsEnabled = false;

        Debug.LogWarning("GAME STARTING");

        _sceneloader.SceneManagerLoad(SceneName.TheOverworld, loadState.LOAD, LoadSceneMode.Additive);

        _playSceneLoad = SceneManager.LoadSceneAsync(_sceneloader.SceneNameToString(SceneName.PlayerScene), LoadSceneMode.Additive);

        StartCoroutine(UnloadMenuScreen(_playSceneLoad));
    }

    IEnumerator UnloadMenuScreen(AsyncOperation operationToWaitFor)
    {
        yield return new WaitUntil(() => operationToWaitFor.isDone);

        _playerCoinManager_scr.EnableCoinUI();

        _sceneloader.SceneManagerLoad(SceneName.MainMenu_UI, loadState.UNLOAD, LoadSceneMode.Additive);
    }
}
