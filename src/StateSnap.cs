using UnityEngine;

// Định nghĩa trạng thái của snap
public enum StateSnap
{
    VERTICAL,
    HORIZONTAL,
    NONE,
}
