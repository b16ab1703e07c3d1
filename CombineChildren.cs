/*
 * At Start, merges the meshes of enabled child renderers into one combined mesh per material and
 * hides the source renderers. Each mesh filter with an enabled renderer and a mesh adds one
 * instance per material slot, carrying a transform into this object's local space. With a single
 * material the result goes on this object's own filter and renderer; otherwise each material gets
 * a new child named Combined mesh. MeshCombineUtility.Combine performs the merge.
 */
using System.Collections;

[UnityEngine.AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : UnityEngine.MonoBehaviour {
	public bool generateTriangleStrips = true;

	void Start () {		
		// Includes this object's own filter, because GetComponentsInChildren also returns the
		// root's components.
		var filters = GetComponentsInChildren(typeof(UnityEngine.MeshFilter));
		var worldToLocal = transform.worldToLocalMatrix;
		var materialToMesh = new System.Collections.Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			var filter = (UnityEngine.MeshFilter)filters[i];
			var curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {				
				// Maps the child's vertices from world space into this object's local space, so
				// the result lines up when placed under this object.
				instance.transform = worldToLocal * filter.transform.localToWorldMatrix;				
				var materials = curRenderer.sharedMaterials;

                for (int i2 = 0; i2 < materials.Length; i2++)
                {
					// Materials beyond the submesh count reuse the last submesh, so 3 materials on
					// a 2-submesh mesh give indices 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(i2, instance.mesh.subMeshCount-1);
					
					var objects = (System.Collections.ArrayList)materialToMesh[materials[i2]];
					if (objects != null) {
						objects.Add(instance);			
					}
					else {
						objects = new System.Collections.ArrayList ();
						objects.Add(instance);			
						materialToMesh.Add(materials[i2], objects);
					}
				}
				
				// Renderers skipped above stay visible; only merged ones are hidden.
				curRenderer.enabled = false;
			}
		}
		
		foreach (System.Collections.DictionaryEntry de in materialToMesh) {
			var elements = (System.Collections.ArrayList)de.Value;
 			var instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			// Get / Create mesh filter	
			if (materialToMesh.Count==1) {
				
				if (GetComponent(typeof(UnityEngine.MeshFilter))==null)
					gameObject.AddComponent(typeof(UnityEngine.MeshFilter));
					
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");

				var filter = (UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter));									
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				GetComponent<UnityEngine.Renderer>().material = (UnityEngine.Material)de.Key;
				GetComponent<UnityEngine.Renderer>().enabled = true;
			}
			else {
				// The child gets an identity local transform, because the instance transforms
				// already place the vertices in this object's space.
				var go = new UnityEngine.GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = UnityEngine.Vector3.one;
				go.transform.localRotation = UnityEngine.Quaternion.identity;
				go.transform.localPosition = UnityEngine.Vector3.zero;
				go.AddComponent(typeof(UnityEngine.MeshFilter));
				go.AddComponent("MeshRenderer");
				go.GetComponent<UnityEngine.Renderer>().material = (UnityEngine.Material)de.Key;
				var filter = (UnityEngine.MeshFilter)go.GetComponent(typeof(UnityEngine.MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
