/*
 * Interface whose one member, InitItem, takes an integer type and an index.
 */
using UnityEngine;

public interface ICategory
{
    void InitItem(int type, int index);
}
