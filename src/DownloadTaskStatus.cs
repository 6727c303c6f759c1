/*
 * Internal enum of four states: init, doing, error and done, in that order.
 */
using UnityEngine;

internal enum DownloadTaskStatus
{
    e_Download_Init,
    e_Download_Doing,
    e_Download_Error,
    e_Download_Done
}
