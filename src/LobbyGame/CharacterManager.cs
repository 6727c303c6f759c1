/*
 * Spawns pooled lobby characters as children of this object on a timer and hands each one a list
 * of stall targets taken from _ListGame, using indexes from 1 upward. ignoreCharacter and
 * ignoreGame are shared claim lists: GenerateRandom adds every pick to the list it is given, and
 * RemoveIgnore or RemoveIgnoreCharacter give the claims back. While isEnterSection is false,
 * Update spawns characters and refreshes targets. OnStartGame and StopAllMovement freeze the lobby
 * and stash the spawn timer; EndGame restores the timer and resumes.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace LobbyGame
{

    public class CharacterManager : MonoBehaviour
    {

        /// <summary>
        /// Character prefabs; a character's index here is its character ID and is claimed in
        /// ignoreCharacter while that character is spawned.
        /// </summary>
        [SerializeField] private List<GameObject> _ListCharacter;
        /// <summary>
        /// Stall targets; index 0 is never chosen by GenerateRandom calls in this class, so stall
        /// IDs run from 1 to Count - 1.
        /// </summary>
        [SerializeField] private List<GameObject> _ListGame;
        [SerializeField] private GameObject _exitDoor, _entranceDoor;
        public GameObject _positionInMarket, _positionOutsideMarket;

        private SupermarketLobyGame lobby;
        /// <summary>
        /// Time of the last spawn while running; between StopAllMovement and EndGame it holds the
        /// seconds that had passed since that spawn.
        /// </summary>
        private float _timeSpawnCharacter;
        public bool isEnterSection;

        /// <summary>
        /// Character indexes currently taken, so two live characters never share a prefab.
        /// </summary>
        List<int> ignoreCharacter = new List<int>();
        /// <summary>
        /// Stall indexes currently claimed by characters.
        /// </summary>
        List<int> ignoreGame = new List<int>();

        private void Awake()
        {

            lobby = FindObjectOfType<SupermarketLobyGame>();
            isEnterSection = false;
        }
        private void Start()
        {
            // The pool keeps its entries in static lists, so references left from an earlier scene
            // are dropped before new characters are pooled.
            SRC_Pool.Flush();
            // Starting one delay in the past makes the spawn test in Update pass as soon as
            // Time.time is above zero, so the first character appears at once.
            _timeSpawnCharacter = -lobby._delaySpawnCharacter;
        }

        void Update()
        {
            if (!isEnterSection)
            {
                //spawn character
                if (Time.time > _timeSpawnCharacter + lobby._delaySpawnCharacter)
                {
                    SpawnCharacter();
                    _timeSpawnCharacter = Time.time;
                }
                //random next target 
                for (int i = 0; i < transform.childCount; i++)
                {
                    // Every child is expected to carry a Character, since the pool parents spawned
                    // characters to this object, and inactive pooled ones are visited too.
                    GameObject tmp = transform.GetChild(i).gameObject;
                    var script = tmp.GetComponent<Character>();
                    if (script.CanRefreshTarget())
                    {
                        
                        // A refresh only claims a new stall when the character's m_canEnterSection
                        // is true; otherwise the stall is picked without claiming.
                        randomTarget(tmp , script.m_canEnterSection , false);
                    }
                    else
                    {
                        script.UpdateWaitingTime(Time.deltaTime);
                    }

                }
            }
        }

        /// <summary>
        /// Counts only active children, because characters returned to the pool stay parented here
        /// while inactive.
        /// </summary>
        private int CountActiveCharacter()
        {
            int currCount = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    currCount++;
                }
            }
            return currCount;
        }

        private void SpawnCharacter()
        {
            // The last test keeps GenerateRandom from spinning forever once every character prefab
            // is in use.
            if (isEnterSection || CountActiveCharacter() >= lobby._limitCharacter || ignoreCharacter.Count >= _ListCharacter.Count)
            {
                return;
            }
            // GenerateRandom both picks and claims the character index in ignoreCharacter.
            int characterType = GenerateRandom(0, _ListCharacter.Count, ignoreCharacter);
            var prefObj = SRC_Pool.GetFreeObject(_ListCharacter[characterType], gameObject);
            var script = prefObj.GetComponent<Character>();
            // Uses sorting layer 3 for newly spawned characters.
            script.ChangeSortingLayer(3);
            prefObj.transform.position = transform.position;

            int randomGame;
            bool removeIgnore;
            List<int> usedIndexes = new List<int>();
            List<GameObject> targetList = new List<GameObject>();


            // Stall indexes are 1 to Count - 1, which is Count - 1 values, so a claim is possible
            // only while fewer than that many are claimed; otherwise a stall is taken from an
            // empty list and left unclaimed, and removeIgnore tells the character it holds no
            // claim.
            if (ignoreGame.Count < _ListGame.Count - 1)
            {
                randomGame = GenerateRandom(1, _ListGame.Count, ignoreGame);
                removeIgnore = true;
            }
            else
            {
                randomGame = GenerateRandom(1, _ListGame.Count, usedIndexes);
                removeIgnore = false;

            }
            usedIndexes.Add(randomGame);

            // Adds _limitChoosingStall other distinct stalls; since GenerateRandom keeps drawing
            // until it finds an index not in usedIndexes, the limit must stay below Count - 1.
            // Example: Count 5 gives stalls 1 to 4; with claimed stall 3 and limit 2, the list
            // could become stalls 1, 4, 3.
            for (int i = 0; i < lobby._limitChoosingStall; i++)
            {
                int _other = GenerateRandom(1, _ListGame.Count, usedIndexes);
                targetList.Add(_ListGame[_other]);
            }

            // The chosen stall always goes last in the target list.
            targetList.Add(_ListGame[randomGame]);

            script.setTargetObject(characterType, randomGame, targetList, _exitDoor, removeIgnore);

        }

        /// <summary>
        /// Builds a fresh target list in the same shape as SpawnCharacter. Unless forceReset is
        /// set, it does nothing when the character cannot refresh yet.
        /// </summary>
        private void randomTarget(GameObject characterObject, bool canEnterSection, bool forceReset)
        {
            if (characterObject != null)
            {
                var script = characterObject.GetComponent<Character>();
                if (script.CanRefreshTarget() || forceReset)
                {
                    int randomGame;

                    List<int> usedIndexes = new List<int>();
                    List<GameObject> targetList = new List<GameObject>();

                    // A forced reset stops the current tween and claims a new stall in ignoreGame
                    // while one is free.
                    if (forceReset)
                    {
                        // Stops the character's running tween so the new targets are not
                        // overridden by the old move.
                        if (characterObject.transform.DOIsTweening())
                        {
                            characterObject.transform.DOKill();
                        }

                        if (ignoreGame.Count < _ListGame.Count - 1)
                        {
                            randomGame = GenerateRandom(1, _ListGame.Count, ignoreGame);
                        }
                        else
                        {
                            // Every stall is claimed, so any stall is taken without claiming.
                            randomGame = GenerateRandom(1, _ListGame.Count, usedIndexes);
                            canEnterSection = false;
                        }
                    }
                    else if (canEnterSection)
                    {
                        // Gives back the stall this character held, then claims a new one, which
                        // may be the same stall again.
                        ignoreGame.Remove(script.m_gameID);
                        randomGame = GenerateRandom(1, _ListGame.Count, ignoreGame);

                    }
                    else
                    {
                        randomGame = GenerateRandom(1, _ListGame.Count, usedIndexes);

                    }
                    usedIndexes.Add(randomGame);

                    for (int i = 0; i < lobby._limitChoosingStall; i++)
                    {
                        int _other = GenerateRandom(1, _ListGame.Count, usedIndexes);
                        targetList.Add(_ListGame[_other]);
                    }

                    targetList.Add(_ListGame[randomGame]);

                    // canEnterSection is passed in the slot SpawnCharacter uses for removeIgnore,
                    // telling the character whether its stall is claimed.
                    script.setTargetObject(script.m_characterID, randomGame, targetList, _exitDoor, canEnterSection);
                }
            }

        }
        /// <summary>
        /// Called after a minigame: each child is notified, spawning resumes, and the spawn timer
        /// is restored from the elapsed time stashed by StopAllMovement.
        /// </summary>
        public void EndGame(int gameID, float playTime, bool isDone)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var character = transform.GetChild(i).gameObject.GetComponent<Character>();
                character.OnMinigameEnd();
            }
            isEnterSection = false;
            if (CountActiveCharacter() <= 1)
            {
                // With at most one active character left, a new one is spawned at once instead of
                // waiting out the delay.
                SpawnCharacter();
                _timeSpawnCharacter = Time.time;
            }
            else
            {
                // Turns the stashed elapsed time back into a timestamp, so time spent in the
                // minigame does not count. Example: last spawn at 10, game started at 12 (stash
                // 2), game ends at 40 gives 38, so with a delay of 5 the next spawn comes at 43.
                _timeSpawnCharacter = Time.time - _timeSpawnCharacter;
            }
        }

        public void OnStartGame()
        {
            StopAllMovement();
            ResetExitCharacter();
        }
        /// <summary>
        /// Freezes the lobby: Update stops doing work and the spawn timer becomes the seconds since
        /// the last spawn.
        /// </summary>
        public void StopAllMovement()
        {
            isEnterSection = true;
            _timeSpawnCharacter = Time.time - _timeSpawnCharacter;
            // Kills every DOTween tween in the game, not only the characters' tweens.
            DOTween.KillAll();
        }

        /// <summary>
        /// Draws from min up to max - 1 (the int overload of Random.Range excludes max) until it
        /// gets a value not in ignoreList, then adds that value to the list. It never returns if
        /// every value in the range is already listed.
        /// </summary>
        private int GenerateRandom(int min, int max, List<int> ignoreList)
        {

            int randomNumber = UnityEngine.Random.Range(min, max);

            while (ignoreList.Contains(randomNumber))
            {
                randomNumber = UnityEngine.Random.Range(min, max);
            }
            ignoreList.Add(randomNumber);
            return randomNumber;
        }


        /// <summary>
        /// Gives back both claims of a character, so its prefab and stall can be picked again.
        /// </summary>
        public void RemoveIgnore(int characterId, int gameID)
        {
            ignoreCharacter.Remove(characterId);
            ignoreGame.Remove(gameID);
        }

        public void RemoveIgnoreCharacter(int characterId)
        {
            ignoreCharacter.Remove(characterId);

        }

        /// <summary>
        /// force some charcter to reconfig target when the minigame just ended
        /// </summary>
        public void ForceResetTarget()
        {
            // Collects active characters with m_canEnterSection false; one of them at random is
            // forced to claim a stall.
            List<GameObject> characterInTown = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var character = transform.GetChild(i).gameObject;
                if (character.activeSelf && !character.GetComponent<Character>().m_canEnterSection)
                {
                    characterInTown.Add(character);
                }
            }

            if (characterInTown.Count > 0)
            {
                int r = UnityEngine.Random.Range(0, characterInTown.Count);
                randomTarget(characterInTown[r], true, true);
            }
        }

        /// <summary>
        /// Keeps drawing random children until one is active and neither in EXIT nor NONE state, so
        /// at least one such child must exist or the loop never ends.
        /// </summary>
        public Character RandomCharacterEnterSection()
        {
            int id = UnityEngine.Random.Range(0, transform.childCount);
            while (!transform.GetChild(id).gameObject.activeSelf || transform.GetChild(id).gameObject.GetComponent<Character>().state == Character.State.EXIT || transform.GetChild(id).gameObject.GetComponent<Character>().state == Character.State.NONE)
            {
                id = UnityEngine.Random.Range(0, transform.childCount);
            }

            return transform.GetChild(id).gameObject.GetComponent<Character>();
        }
        
        /// <summary>
        /// reset the character that are in doing move in doing exit state
        /// </summary>
        public void ResetExitCharacter()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var character = transform.GetChild(i).gameObject;
                // Only active children in EXIT state are reset; pooled inactive ones are skipped.
                if (character.activeSelf && character.GetComponent<Character>().state == Character.State.EXIT)
                {
                    character.GetComponent<Character>().ResetExitCharacter();
                }
            }
        }
        
    }
}
