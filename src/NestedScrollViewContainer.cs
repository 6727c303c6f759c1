/*
 * Asset that holds references to five scroll view and side menu objects, assigned in the editor.
 */
using UnityEngine;

public class NestedScrollViewContainer : ScriptableObject
{
    public GameObject ExternScrollView;
    public GameObject NestedScrollView;
    public GameObject ExternWithSnapScrollView;
    public GameObject NestedWithSnapScrollView;
    public GameObject NestedSideMenu;
}
