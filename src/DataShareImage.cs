/*
 * Response carrying the path of a shared image and an integer result code.
 */
using UnityEngine;


public class DataShareImage {
    public string image_path { get; set; }
    public int resultCode { get; set; }
}
