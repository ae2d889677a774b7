using UnityEngine;

public class HudSlot : MonoBehaviour {
    private tk2dSprite ProxSprite;
    private tk2dSprite BoostSprite;
    private tk2dSprite BlastSprite;
	// Use this for initialization
	void Start () 
    {
        // Each child must exist under exactly this name, or later color changes fail.
        ProxSprite = gameObject.transform.Find("ProxSprite").GetComponent<tk2dSprite>();
        BoostSprite = gameObject.transform.Find("BoostSprite").GetComponent<tk2dSprite>();
        BlastSprite = gameObject.transform.Find("BlastSprite").GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void UpdateHUD(PickupType type)
    {
        // Hide all three first so at most one stays visible.
        ProxSprite.color = new Color(1f, 1f, 1f, 0);
        BoostSprite.color = new Color(1f, 1f, 1f, 0);
        BlastSprite.color = new Color(1f, 1f, 1f, 0);

        // ProxBomb lights ProxSprite and Bullet lights BlastSprite. Any other type leaves all three
        // hidden.
        if(type == PickupType.ProxBomb)
        {
            ProxSprite.color = Color.white;
        }
        else if (type == PickupType.Bullet)
        {
            BlastSprite.color = Color.white;
        }
        else if (type == PickupType.SpeedBoost)
        {
            BoostSprite.color = Color.white;
        }
        else
        {

        }
    }
}
