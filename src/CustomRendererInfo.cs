/*
 * Holds a child name, material and overlay flag for one renderer.
 */
using UnityEngine;

class CustomRendererInfo
{
    internal string childName;

    internal Material material;

    internal bool ignoreOverlays;
}
