using UnityEngine;

/// <summary>
/// Lifecycle of a lesson part: init with data, start checks, play, show result, then destroy.
/// </summary>
public interface ILessionPart 
{   
    /// <summary>
    /// Tiền xử lý (ép kiểu, ....) và lưu theo từng câu hỏi 
    /// </summary>
    void OnInit(string dataUrl, string dataPath);
    /// <summary>
    /// Kiểm tra dataUrl, timeToPlay, ...
    /// </summary>
    void OnStart();
    /// <summary>
    /// Tells whether the part can start playing.
    /// </summary>
    bool IsReadyToPlay();
    /// <summary>
    /// Increase the timeToPlay
    /// </summary>
    void OnPlay();
    /// <summary>
    /// Hiện thị kết quả
    /// </summary>
    void OnResult();
    /// <summary>
    /// Hủy khi domain host return true
    /// </summary>
    void OnDestroied();
}
