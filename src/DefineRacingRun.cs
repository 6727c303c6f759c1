/*
 * Serializable data for one question: its audio clip, text, correct answer string and answer
 * options, each with text and a clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class QuestionRacingRun
{
    public AudioClip clipQuestion;
    public bool isPlaySoundOfAnswer;
    public string question;
    public string answerCorrect;
    public List<AnswerRacingRunDetails> answerList;
}

[Serializable]
public class AnswerRacingRunDetails
{
    public string answer;
    public AudioClip Clip;
}
