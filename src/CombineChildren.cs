/*
 * Merges the meshes of this object and its children into one mesh per material and removes the
 * renderers that were merged. A first pass over every MeshRenderer collects each material by name.
 * A second pass adds each single-material mesh to its material's list. A third pass builds one
 * combined child object per material.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    private void Start()
    {
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Dictionary<string, List<CombineInstance>> combines = new Dictionary<string, List<CombineInstance>>();
        Dictionary<string, Material> materialDictionary = new Dictionary<string, Material>();
        MeshRenderer[] allChildren = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer child in allChildren)
        {
            foreach (Material mat in child.sharedMaterials)
            {
                // Materials are keyed by name, so two different materials with the same name share
                // one combined mesh that uses the first one found.
                if (mat != null && !combines.ContainsKey(mat.name))
                {
                    combines.Add(mat.name, new List<CombineInstance>());
                    materialDictionary.Add(mat.name, mat);
                }
            }
        }

        MeshFilter[] allFilters = GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter filter in allFilters)
        {
            if (filter.sharedMesh == null) continue;

            Renderer curRenderer = filter.GetComponent<Renderer>();

            if (curRenderer.sharedMaterial == null) continue;
            // Renderers with several materials are left as they are and keep drawing their own
            // mesh.
            if (curRenderer.sharedMaterials.Length > 1) continue;

            CombineInstance combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            // The child's world matrix times this object's world-to-local matrix gives the mesh's
            // pose relative to this object, which is why the combined object below gets an
            // identity local transform.
            combine.transform = myTransform * filter.transform.localToWorldMatrix;
            combines[curRenderer.sharedMaterial.name].Add(combine);

            // Only the renderer is destroyed, so the source stops drawing but its MeshFilter and
            // GameObject remain.
            Destroy(curRenderer);
        }

        foreach (Material material in materialDictionary.Values)
        {
            GameObject go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.mesh.CombineMeshes(combines[material.name].ToArray(), true, true);

            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = material;
        }
    }
}
