/*
 * Holds one car's stats per level and its unlock and upgrade costs, and lets the player drag to
 * spin the car currently selected in CarSelect. Each frame, Update copies the stats for
 * currentCarLevel into the current fields. When a higher level exists, it also copies that level's
 * stats into the upgrade fields. Dragging turns AutoRotate off until the button is released.
 */
using UnityEngine;

[System.Serializable]
public class BaseCarProps
{
    public int durability;
    public int engine;
    public int brakes;
    public int tires;
}

public class CarProperties : MonoBehaviour {
    public bool isUnlocked = false;
    public BaseCarProps[] myCarProps;
    public int costToUnlock;
    public int[] costOfUpdate;

    public int currentCarLevel;
    [HideInInspector]
    public int currentDurability;
    [HideInInspector]
    public int currentEngine;
    [HideInInspector]
    public int currentBrakes;
    [HideInInspector]
    public int currentTires;

    [HideInInspector]
    public int upgradeDurability;
    [HideInInspector]
    public int upgradeEngine;
    [HideInInspector]
    public int upgradeBrakes;
    [HideInInspector]
    public int upgradeTires;

    private Vector2 starPos;
    private Vector2 curPos;
    private Vector2 delta;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {

        RotateAuto();

        currentDurability = myCarProps[currentCarLevel].durability;
        currentEngine = myCarProps[currentCarLevel].engine;
        currentBrakes = myCarProps[currentCarLevel].brakes;
        currentTires = myCarProps[currentCarLevel].tires;

        // With three levels and currentCarLevel 2, the test 2 < 2 fails and the upgrade fields
        // keep their last values; currentCarLevel must lie in 0 to Length-1 or the lookups above
        // throw.
        if (currentCarLevel < myCarProps.Length - 1)
        {
            upgradeDurability = myCarProps[currentCarLevel + 1].durability;
            upgradeEngine = myCarProps[currentCarLevel + 1].engine;
            upgradeBrakes = myCarProps[currentCarLevel + 1].brakes;
            upgradeTires = myCarProps[currentCarLevel + 1].tires;
        }
	}
    void RotateAuto()
    {
        if (Input.GetMouseButton(0) && CarSelect.carSelect.currentCarProp == this)
        {
            GetComponent<AutoRotate>().enabled = false;
            if (Input.GetMouseButtonDown(0))
            {
                starPos = Input.mousePosition;
            }
            else if (Input.GetMouseButton (0))
            {
                // Only this frame's horizontal movement counts, since starPos is reset below; a
                // 10-pixel drag right gives -20, turning the target yaw 20 degrees, and the Lerp
                // moves about a sixth of the way at 60 fps.
                delta.x = -2 * (Input.mousePosition.x - starPos.x);
                Vector3 euler = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + delta.x, transform.eulerAngles.z);
                transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, euler, 10 * Time.deltaTime);
                starPos = Input.mousePosition;
            }

        }
        // Not limited to the selected car, so a release re-enables AutoRotate on every car using
        // this script.
        if (Input.GetMouseButtonUp(0))
        {
            GetComponent<AutoRotate>().enabled = true;
        }
    }
}
