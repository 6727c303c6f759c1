/*
 * Declares a MonoBehaviour with no fields or methods, so it adds no behaviour.
 */
using NAudio;
using NAudio.Wave;
using UnityEngine;

public class TestRecordAudio : MonoBehaviour
{

}
