using UnityEngine;

/// <summary>
/// Spins its object clockwise at 5 degrees per second.
/// </summary>
public class Rotating : MonoBehaviour {
    #region Fields
    float rotation = 0;
    #endregion
	#region Unity Callbacks

	// Update is called once per frame
	void Update () {
		gameObject.transform.eulerAngles = new Vector3(0, 0, rotation);
		rotation -= Time.deltaTime * 5f;
	}
	#endregion
}
