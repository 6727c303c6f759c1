/*
 * Starts a lobby minigame either from a prefab list or from an asset bundle path, pauses the lobby
 * music, hides the lobby menu and freezes the lobby characters through CharacterManager. The
 * loaded game gets the chosen character and game IDs and calls EndGame when it finishes, which
 * restores the lobby and releases memory. A character preset with SetCharacter is used for the
 * next game; otherwise one is picked at random. While no game is held, Update blinks an
 * exclamation mark on the delivery button on a timer.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Collections;

namespace LobbyGame
{
    public class LobbyGameManager : MonoBehaviour
    {
        /// <summary>
        /// Minigame prefabs, used only when _useBundle is false; the game ID is the index here.
        /// </summary>
        [SerializeField] private List<ILorrorixGame> _ListGamePref;
        [SerializeField] public List<AudioClip> audioEnterSection;
        [SerializeField] private GameObject _GameRoot;
        [SerializeField] public GameObject _lobbyMenu;
        [SerializeField] public CharacterManager characterManager;
        [SerializeField] private GameObject _deliveryBtn;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform contentPanel;
        [SerializeField] public GameObject positionSnapToExit, positionCharacterExit;
        [SerializeField] private float _countDownShowDelivery;
        [SerializeField] private float _countDownHideDelivery;
        [SerializeField] private int _timeShowDelivery = 30;
        [SerializeField] private int _timeHideDelivery = 30;

        [SerializeField] private AudioSource bgMusic;

        [SerializeField] public AudioSource gameAudio;
        [SerializeField] public List<AudioClip> gameAudioClip;

        [SerializeField] private bool _useBundle = true;
        [SerializeField] private Animator _miniLoading;

        private ILorrorixGame _currentGame;
        private SupermarketLobyGame _supermarketLobbyGame;
        /// <summary>
        /// -1 means no character has been chosen for the next game.
        /// </summary>
        private int _characterId;
        private Character _character;


        /// <summary>
        /// True when the character was preset through SetCharacter rather than picked at random
        /// when the game started.
        /// </summary>
        private bool canSnapToExitDoor;
        /// <summary>
        /// Bundle paths indexed by game ID, used when _useBundle is true.
        /// </summary>
        public List<string> _listBundlePaths;

        void Start()
        {
            // Clip 5 is played once at lobby start, so gameAudioClip must hold at least six clips.
            gameAudio.PlayOneShot(gameAudioClip[5]);
            _countDownShowDelivery = _timeShowDelivery;
            // The serialized characterManager reference is replaced by the one found in the scene.
            characterManager = FindObjectOfType<CharacterManager>();
            _supermarketLobbyGame = FindObjectOfType<SupermarketLobyGame>();
            _characterId = -1;
            canSnapToExitDoor = false;
            MaterialUpdater materialUpdater = new MaterialUpdater();
            StartCoroutine(materialUpdater.UpdateDeprecatedMaterials());

        }

        void Update()
        {
            // The delivery timers run only while no minigame is held; OnStartGame also zeroes both
            // timers.
            if (_currentGame == null)
            {
                if (_countDownShowDelivery > 0)
                {
                    _countDownShowDelivery -= Time.deltaTime;
                    // When the show countdown ends, the mark appears and the hide countdown starts
                    // from _timeHideDelivery.
                    if (_countDownShowDelivery <= 0)
                    {
                        _countDownShowDelivery = 0;
                        _countDownHideDelivery = _timeHideDelivery;
                        _deliveryBtn.transform.Find("exclamationMark").gameObject.SetActive(true);
                    }
                }
                else if (_countDownHideDelivery > 0)
                {
                    _countDownHideDelivery -= Time.deltaTime;
                    if (_countDownHideDelivery <= 0)
                    {
                        _countDownHideDelivery = 0;
                        _deliveryBtn.transform.Find("exclamationMark").gameObject.SetActive(false);
                        _countDownHideDelivery = _timeShowDelivery;
                    }
                }
            }
        }

        /// <summary>
        /// Loads game index from prefabs, or hands off to StartGameFromBundle when bundles are
        /// used. The game gets its IDs before InitGame runs.
        /// </summary>
        public void StarGame(int index)
        {
            if (!_useBundle)
            {
                if (index >= _ListGamePref.Count)
                {
                    Debug.LogError("Out of Range!!!!");
                    return;
                }

                StartCoroutine(PlayStartGameSound(index));
                bgMusic.Pause();

                _currentGame = Instantiate(_ListGamePref[index], _GameRoot.transform);

                if (_currentGame)
                {
                    // No preset character, so a random eligible one from CharacterManager is bound
                    // to this game.
                    if (_characterId == -1)
                    {
                        canSnapToExitDoor = false;
                        SetCharacter(characterManager.RandomCharacterEnterSection());
                    }
                    else
                    {
                        canSnapToExitDoor = true;
                    }
                    _currentGame._characterId = _characterId;
                    _currentGame._gameId = index;

                    // InitGame is not awaited, so OnStartGame and the end callback binding run
                    // before the game finishes its setup.
                    InitGame(_supermarketLobbyGame._level).Forget();

                    OnStartGame();

                    _currentGame.BindEndGameCallback(EndGame);
                }
            }
            else
            {
                StartGameFromBundle(index).Forget();
            }
        }

        public void OnCheckPlayFree()
        {
            // With no category plays left for the day, the panel shown depends on the stored
            // learned-today flag.
            if (DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 0)
            {
                string checkLearn = PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY);
                Debug.Log("val learn: " + checkLearn);
                if (checkLearn.Equals(DataInfo.NO))
                {
                    FindObjectOfType<MarketGamesLoader>().ShowPanelEarnPlayCategory();
                }
                else
                {
                    FindObjectOfType<MarketGamesLoader>().ShowPanelOutOfFreeCategory();
                }
            }
        }
        private async UniTask StartGameFromBundle(int index)
        {
            // Fades in the loading overlay and waits 350 ms for it before memory is cleared and
            // the bundle is loaded.
            _miniLoading?.SetTrigger("fadeIn");
            await UniTask.Delay(350);
            System.GC.Collect();
            await Resources.UnloadUnusedAssets();
            // Caching.ClearCache deletes the AssetBundle cache, so bundles must be fetched again.
            Caching.ClearCache();

            if (index >= _listBundlePaths.Count)
            {
                Debug.LogError("Out of Range!!!!");
                return;
            }
            Debug.Log("hihihih");
            // The play count is saved and the counter hidden before the load, whether or not the
            // load succeeds.
            DataManager.Instance.SaveNumGameCategory();
            FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(false);

            StartCoroutine(PlayStartGameSound(index));
            bgMusic.Pause();

            // The await yields the loaded game, or null or a destroyed object when loading fails,
            // which the check below turns into the else branch.
            _currentGame = await LorrorixGameLoader.Instance.LoadGame(_listBundlePaths[index], 1, eGamePlatform.G_PLATFORM_VIDEO_GAME, _GameRoot.transform);

            if (_currentGame)
            {
                if (_characterId == -1)
                {
                    canSnapToExitDoor = false;
                    SetCharacter(characterManager.RandomCharacterEnterSection());
                }
                else
                {
                    canSnapToExitDoor = true;
                }

                _currentGame._characterId = _characterId;
                _currentGame._gameId = index;

                InitGame(_supermarketLobbyGame._level).Forget();
                _miniLoading?.SetTrigger("fadeOut");

                // Waits for the fade-out before hiding the lobby menu and freezing the characters.
                await UniTask.Delay(350);
                OnStartGame();

                _currentGame.BindEndGameCallback(EndGame);
            }
            else
            {
                // On a failed load the lobby music resumes, but the start sound coroutine keeps
                // playing.
                bgMusic.Play();
                _miniLoading?.SetTrigger("fadeOut");
            }
        }


        private async UniTask InitGame(int level)
        {
            await _currentGame.InitGame(level);
        }

        public ILorrorixGame getCurrenGame()
        {
            return _currentGame;
        }

        private IEnumerator PlayStartGameSound(int index)
        {
            // Plays the shared intro clip 0 and then the entry clip for this game, so
            // audioEnterSection needs an entry for each game index.
            gameAudio.PlayOneShot(gameAudioClip[0]);
            yield return new WaitForSeconds(gameAudioClip[0].length);
            gameAudio.PlayOneShot(audioEnterSection[index]);
            yield return new WaitForSeconds(audioEnterSection[index].length);
           
        }

        private void OnStartGame()
        {
            _lobbyMenu.SetActive(false);
            _countDownShowDelivery = 0;
            _countDownHideDelivery = 0;

            characterManager.OnStartGame();
        }

        /// <summary>
        /// Callback bound to the minigame. It restores the lobby UI and delivery timer, tells the
        /// chosen character and CharacterManager how the game went, and clears the character so the
        /// next game picks again.
        /// </summary>
        private void EndGame(int gameID, float playTime, bool isDone)
        {
            bgMusic.Play();
            _lobbyMenu.SetActive(true);
            _countDownShowDelivery = _timeShowDelivery;
            _countDownHideDelivery = 0;
            _deliveryBtn.transform.Find("exclamationMark").gameObject.SetActive(false);

            if (_character)
            {
                _character.EndGame(gameID, playTime, isDone);
                _character = null;
                _characterId = -1;
            }

            characterManager.EndGame(gameID, playTime, isDone);

            // Memory is released after the lobby is restored; the UnloadUnusedAssets call here is
            // not awaited.
            GC.Collect();
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();
        }

        private void SnapTo(GameObject target)
        {
            // Forces a layout pass so the positions read below reflect the current layout.
            Canvas.ForceUpdateCanvases();
            // Both points are taken in the scroll view's local space; their difference moves the
            // content so the target sits at the scroll view's pivot.
            contentPanel.anchoredPosition =
                (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)
                - (Vector2)scrollRect.transform.InverseTransformPoint(target.transform.position);
        }

        public void SnapToExit()
        {
            SnapTo(positionSnapToExit);
        }

        public void SetCharacter(Character character)
        {
            // A null character is ignored and the earlier choice is kept.
            if (character != null)
            {
                _character = character;
                _characterId = _character.m_characterID;
            }
        }
    }
}
