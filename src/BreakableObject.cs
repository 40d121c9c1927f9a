using UnityEngine;

public class BreakableObject : MonoBehaviour
{
    public bool isDestroyed;
    private Transform[] subParts;
	// Use this for initialization
	void Start ()
    {
        // This list includes this object's own transform, which is why the loop checks t !=
        // transform. It is gathered once, so children added later are not included.
        subParts = GetComponentsInChildren<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
	   
        if (isDestroyed)
        {
            foreach(Transform t in subParts)
            {
                if (t != transform && t.rigidbody == null)
                {
                    t.gameObject.AddComponent<Rigidbody>();
                }
                // A root without a body of its own is not pushed.
                if (t.rigidbody == null)
                    continue;
                t.rigidbody.mass = 0.01f;
                t.rigidbody.AddForce(GameManager.gameMananger.myCar.transform.forward * 1 * Time.deltaTime);
            }
            
            // The flag is reset so the pieces are pushed once each time it is set.
            isDestroyed = false;
        }
	}
}
