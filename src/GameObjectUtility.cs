/*
 * Stateless static helpers for Unity scene hierarchies, plus a few separate utilities. The
 * hierarchy helpers set layers across a subtree, search downward by name or component type, and
 * walk up the parent chain for components, rigidbodies or CubeInstance objects. The others trim
 * the page URL, format numbers compactly, compute the offset to the nearest point on a segment,
 * add two list extensions, round-trip a string through UTF-8 and create a fixed-size texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


internal static class GameObjectUtility
{
    public static void SetLayerRecursive (Transform root, int layer)
    {
        if (root == null)
        {
            return;
        }

        // The result includes root itself. This overload skips children on inactive GameObjects,
        // so those keep their old layer.
        Transform[] children = root.GetComponentsInChildren<Transform>();
        for (int index = 0; index < children.Length; index++)
        {
            children[index].gameObject.layer = layer;
        }
    }

    public static GameObject FindChild (GameObject parent , string name)
    {
        return FindChild (parent, name, false);
    }

    public static GameObject FindChild (GameObject parent , string name, bool activeOnly)
    {
        // Direct children are checked before any descent, so a match among them beats a deeper one
        // under an earlier sibling; parent itself is never compared.
        foreach (Transform child in parent.transform)
        {
	    if (child.name == name)
	    {
                // With activeOnly, only the child's own activeSelf is tested; a skipped inactive
                // match does not stop the search, and the second loop still descends into inactive
                // children.
                if (!activeOnly || child.gameObject.activeSelf)
	        {
	            return child.gameObject;
	        }
	    }
        }

        foreach (Transform child in parent.transform)
        {
            GameObject found = FindChild(child.gameObject, name, activeOnly);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    public static T GetComponentInChildrenOfType <T>(GameObject root)where T : Component
    {
        // Pre-order depth-first search: root first, then each child's subtree in order, returning
        // the first hit.
        T component = root.GetComponent<T>();
	    if (component != null)
	    {
	        return component;
	    }

	    foreach (Transform child in root.transform)
	    {
	        component = GetComponentInChildrenOfType<T>(child.gameObject);
	        if (component != null)
	        {
	            return component;
	        }
	    }

        return null;
    }

    public static T[] GetComponentsInChildrenOfType <T>(GameObject root)where T : Component
    {
        List<T> found = new List<T>();
        // The list is filled in pre-order, root's components first, and the walk includes inactive
        // children because it enumerates the transforms directly.
        GetComponentsInChildrenOfType<T>(root, ref found);
        return found.ToArray();
    }

    private static void GetComponentsInChildrenOfType <T>(GameObject root, ref List<T> found)where T : Component
    {
        T[] components = root.GetComponents<T>();
        foreach (T component in components)
        {
	    found.Add(component);
        }

	foreach (Transform child in root.transform)
	{
	    GetComponentsInChildrenOfType<T>(child.gameObject, ref found);
	}
    }

    public static T GetComponentInParents <T>(Transform transform)where T : Component
    {
        if (transform == null)
        {
            return null;
        }

        T component = transform.GetComponent<T>();

        if (component != null)
        {
            return component;
        }

        // Recursion ends when the root's null parent is reached, so a missing component yields
        // null.
        return GetComponentInParents<T>(transform.parent);
    }

    public static string GetCurrentPageUrl ()
    {
	string url = Application.absoluteURL;
        Utility.Console.Log(StringResolver.ResolveString(85304016) + url);
        // Empty URLs, URLs containing the resolved marker and any run outside the web player all
        // fall back to the resolved default before trimming.
        if (url.Contains(StringResolver.ResolveString(85304003)) ||  url == string.Empty || !Application.isWebPlayer)
	{
            url = StringResolver.ResolveString(85304061);
	}
        string baseUrl = GetBaseUrl(url);
        Utility.Console.LogWarning(StringResolver.ResolveString(85303964) + baseUrl);
	return baseUrl;
    }

    public static string FormatCompactNumber (float number)
    {
	// Example: 9500 uses the first format; 15300 floors to 15 thousands; 2,750,000 floors to 2
	// millions. Negative numbers always take the first branch.
	if (number < 10000)
        {
            return string.Format(StringResolver.ResolveString(85303944), number);
        }
        else if (number < 1000000)
        {
            float thousands = Mathf.Floor(number / 1000);
            return string.Format(StringResolver.ResolveString(85303941), thousands);
        }
	else
	{
            float millions = Mathf.Floor (number / 1000000);
            return string.Format(StringResolver.ResolveString(85303991), millions);
	}
    }

    public static string GetBaseUrl (string url)
    {
	// The Uri constructor throws for a relative or malformed string. Rebuilding from scheme,
	// authority and path drops any query and fragment.
	Uri uri = new Uri(url);
        string baseUrl = uri.Scheme + StringResolver.ResolveString(85303969) + uri.Authority + uri.AbsolutePath;
	// Keeps text up to and including the last separator. If the separator is absent, LastIndexOf
	// gives -1, start becomes 0 and the result is empty.
	int start = baseUrl.LastIndexOf(StringResolver.ResolveString(85311495)) + 1;
	baseUrl = baseUrl.Remove(start, baseUrl.Length - start);
	return baseUrl;
    }

    /// <summary>
    /// Returns the vector from point to the nearest point on the segment, not a scalar. Example:
    /// segment (0,0,0) to (10,0,0) and point (4,3,0) give t = 0.4, projection (4,0,0) and result
    /// (0,-3,0), magnitude 3.
    /// </summary>
    public static Vector3 DistanceToSegment(Vector3 start, Vector3 end, Vector3 point)
    {
        Vector3 segment = end - start;
        float sqrLength = Vector3.SqrMagnitude(segment);
        // A zero-length segment would divide by zero below, so it is treated as the single point
        // start.
        if (sqrLength == 0)
        {
            return start - point;
        }
        float t = Vector3.Dot(point - start, segment) / sqrLength;
        if (t < 0) //before line start
        {
            return start - point;
        }
        if (t > 1) //after line end
        {
            return end - point;
        }
        Vector3 projection = start + t * segment;
        return projection - point;
    }


    public static GameObject GetRootObject(Transform transform)
    {
        while (transform.parent != null)
        {
            transform = transform.parent;
        }
        return transform.gameObject;
    }

    public static GameObject FindRigidbodyParent(Transform transform)
    {
        // Starts at the parent, so a rigidbody on the given transform itself is ignored, unlike
        // FindRigidbodyInParents, which checks itself first.
        transform = transform.parent;
        while (transform != null)
        {
            if (transform.rigidbody != null)
            {
                return transform.gameObject;
            }
            transform = transform.parent;
        }
        return null;
    }

    public static Rigidbody FindRigidbodyInParents(Transform transform)
    {
        while (transform != null)
        {
            Rigidbody body = transform.rigidbody;
            if (body != null)
            {
                return body;
            }
            transform = transform.parent;
        }
        return null;
    }

    /// <summary>
    /// Same upward walk as FindCubeInstance, returning the transform instead of the component.
    /// </summary>
    public static Transform FindCubeTransform(Transform transform)
    {
        CubeInstance cube = null;
        while (transform != null)
        {
            cube = transform.GetComponent<CubeInstance>();
            if (cube != null)
            {
                return cube.transform;
            }
            transform = transform.parent;
        }
        return null;
    }

    public static CubeInstance FindCubeInstance(Transform transform)
    {
        
        CubeInstance cube = null;
        while (transform != null)
        {
            cube = transform.GetComponent<CubeInstance>();
            if (cube != null)
            {
                return cube;
            }
            transform = transform.parent;
        }
        return null;
    }

    /// <summary>
    /// O(1) removal that does not keep order: the last element moves into index. If index is the
    /// last slot, this just removes it.
    /// </summary>
    public static void RemoveAtSwapBack<T>(this List<T> list, int index)
    {
        int last = list.Count - 1;
        list[index] = list[last];
        list.RemoveAt(last);
    }

    public static void ShuffleFasterList<T>(this Svelto.DataStructures.FasterList<T> list)
    {
        // Fisher-Yates shuffle: the integer Random.Range excludes its upper bound, so j lies in
        // 0..i and each slot can keep its own element.
        for (int i = list.Count - 1; i >= 1; --i)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            var tmp = list[j];
            list[j] = list[i];
            list[i] = tmp;
        }
    }

    /// <summary>
    /// Encoding.UTF8 replaces invalid sequences such as lone surrogates with U+FFFD, so those come
    /// back changed; other strings come back equal.
    /// </summary>
    public static string RoundTripUtf8(string s)
    {
        System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
        Byte[] encodedBytes = utf8.GetBytes(s);
        String decodedString = utf8.GetString(encodedBytes);
        return decodedString;
    }

    public static Texture2D CreateBlankTexture()
    {
        // A fixed 216 by 116 RGB24 texture without mipmaps.
        return new Texture2D(216, 116, TextureFormat.RGB24, false);
    }
}
