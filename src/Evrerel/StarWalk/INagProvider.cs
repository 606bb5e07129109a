/*
 * Describes an indexed list of rows, each with a title, an icon prefab and per-group check flags.
 */
using UnityEngine;

namespace Evrerel.StarWalk
{
    public interface INagProvider
    {
        int Count { get; }
        string Title(int index);
        GameObject IconPrefab(int index);
        bool IsChecked(int index, int group);
    }
}
