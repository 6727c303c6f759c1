/*
 * Holds an answer's text, image object and correctness flag.
 */
using RunnerGame;
using UnityEngine;

namespace RunnerGame
{
    public class AnswearInfo : MonoBehaviour
    {
        public string content;
        public GameObject contentImg;
        public bool iscorect = true;
    }
}
