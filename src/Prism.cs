/*
 * Draws a fan of coloured rays from fixed anchor points toward a moving target, with flickering
 * transparency. Start takes its colour from the target's Bomber, or treats it as the ball prism if
 * there is none, randomises each child Triangle's alpha and spawns a thinner divider triangle
 * sharing its first anchor. Update fades every triangle toward a random target alpha and points
 * each roving vertex at the target. The ball prism can hand its target to a BallTracker that
 * tweens back to the round's starting point, then returns to the ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class Prism : MonoBehaviour 
{
	#region Fields

	public GameObject target;

	public GameObject TrianglePrefab;

	public Color color = Color.white;

	public float totalAlpha = 1;
	
	/// <summary>
	/// Alphas are min + Random.value * (max - min); Random.value 0.5 gives 0.2 + 0.5 * 0.25 = 0.325
	/// for a bomber ray.
	/// </summary>
	private static float minAlpha = .2f;
    private static float maxAlpha = .45f;

	private static float minDividerAlpha = 0;
	private static float maxDividerAlpha = .07f;
	
	private static float minBallAlpha = .05f;
	private static float maxBallAlpha = .1f;
	
	private static float minWidth = 2;
	private static float maxWidth = 12;
	
	private static float alphaFadeSpeed = .05f;
	private static float ballFadeSpeed = .015f;
	private static float dividerAlphaFadeSpeed = .035f;

	private bool isBallPrism;
	private RoundInfo roundInfo;

	private List<Triangle> triangles = new List<Triangle>();
	private List<Triangle> dividerTriangles = new List<Triangle>();
	#endregion
	#region Unity Callbacks
	// Use this for initialization
	void Start () 
	{
		roundInfo = GameObject.Find("RoundInfo").GetComponent<RoundInfo>();

		// Start reads target directly, so target has to be set before Start runs; a target without
		// a Bomber makes this the ball prism.
		Bomber bomberComp = target.GetComponent<Bomber>();

		if (bomberComp != null)
			color = bomberComp.color;
		else
			isBallPrism = true;


		Triangle[] tempTriangles = transform.gameObject.GetComponentsInChildren<Triangle>();
		triangles.AddRange(tempTriangles);

		foreach (Triangle triangle in triangles)
		{
	
			if (isBallPrism)
				triangle.color = new Color(color.r, color.g, color.b, (Random.value * (maxBallAlpha - minBallAlpha)) + minBallAlpha);
			else
	       		triangle.color = new Color(color.r, color.g, color.b, (Random.value * (maxAlpha - minAlpha)) + minAlpha);

			GameObject newDividerTriangle = (GameObject)Instantiate(TrianglePrefab);
			Triangle newDividerTriangleComp = newDividerTriangle.GetComponent<Triangle>();
			
			newDividerTriangleComp.color = new Color(color.r, color.g, color.b, (Random.value * (maxDividerAlpha - minDividerAlpha)) + minDividerAlpha);
			
			newDividerTriangleComp.anchorVertices[0] = triangle.anchorVertices[0];

			// The divider's second anchor lies on the line from the first anchor toward the
			// original's second anchor, 2 to 12 units out, so it is a narrow sliver of the same
			// ray.
			newDividerTriangleComp.anchorVertices[1] = triangle.anchorVertices[0] + ((triangle.anchorVertices[1] - triangle.anchorVertices[0]).normalized * (Random.value * (maxWidth - minWidth) + minWidth));


			dividerTriangles.Add(newDividerTriangleComp);

			newDividerTriangle.transform.parent = gameObject.transform;
		}

		// These targets only decide which way each triangle first fades, since the starting alpha
		// above was drawn independently.
		foreach (Triangle triangle in triangles)
		{
			if (isBallPrism)
				triangle.targetAlpha = (Random.value * (maxBallAlpha - minBallAlpha)) + minBallAlpha;
			else
				triangle.targetAlpha = (Random.value * (maxAlpha - minAlpha)) + minAlpha;
		}

		foreach (Triangle triangle in dividerTriangles)
		{
			triangle.targetAlpha = (Random.value * (maxDividerAlpha - minDividerAlpha)) + minDividerAlpha;
		}

	}
	
	// Update is called once per frame
	void Update () 
	{

		if (target == null)
		{
			target = GameObject.FindGameObjectWithTag("ball");
		}
		else
		{
			foreach (Triangle triangle in triangles)
			{
				
				if (triangle.color.a < triangle.targetAlpha)
				{
					triangle.color = new Color(color.r, color.g, color.b, triangle.color.a + (alphaFadeSpeed * Time.deltaTime));
					// Crossing a target in either direction draws a new random target, so the
					// alpha wanders back and forth within its range.
					if (triangle.color.a >= triangle.targetAlpha)
					{
						if (isBallPrism)
							triangle.targetAlpha = (Random.value * (maxBallAlpha - minBallAlpha)) + minBallAlpha;
						else
							triangle.targetAlpha = (Random.value * (maxAlpha - minAlpha)) + minAlpha;
					}
				}
				else
				{
					triangle.color = new Color(color.r, color.g, color.b, triangle.color.a - (alphaFadeSpeed * Time.deltaTime));
					if (triangle.color.a < triangle.targetAlpha)
					{
						if (isBallPrism)
							triangle.targetAlpha = (Random.value * (maxBallAlpha - minBallAlpha)) + minBallAlpha;
						else
							triangle.targetAlpha = (Random.value * (maxAlpha - minAlpha)) + minAlpha;
					}
				}

				if (isBallPrism)
				{
					// Runs while a ball pop is pending, or while the round still has time and the
					// target's x is below 95 or above 1820.
					if (roundInfo.timeTilNextBallPops > 0 || ((target.transform.position.x < 95 || target.transform.position.x > 1820) && roundInfo.secondsLeftInRound > 0))
						TrackBackToStartingPoint();
				}

				// totalAlpha scales the alpha the ray is drawn with, not the alpha it fades.
				triangle.alphaScale = totalAlpha;


				// Rays whose two anchors both sit at x ≤ 100 or both at x ≥ 1800 get the roving x
				// clamped to 92..1823 and z set to 0.
				if ((triangle.anchorVertices[0].x <= 100 && triangle.anchorVertices[1].x <= 100) || (triangle.anchorVertices[0].x >= 1800 && triangle.anchorVertices[1].x >= 1800))
					triangle.SetRovingVertex(new Vector3(Mathf.Clamp(target.transform.position.x, 92, 1823), target.transform.position.y, 0));
				else
					triangle.SetRovingVertex(target.transform.position);
			}

			foreach (Triangle dividerTriangle in dividerTriangles)
			{
				
				if (dividerTriangle.color.a < dividerTriangle.targetAlpha)
				{
					dividerTriangle.color = new Color(color.r, color.g, color.b, dividerTriangle.color.a + (dividerAlphaFadeSpeed * Time.deltaTime));
					if (dividerTriangle.color.a >= dividerTriangle.targetAlpha)
						dividerTriangle.targetAlpha = (Random.value * (maxDividerAlpha - minDividerAlpha)) + minDividerAlpha;
				}
				else
				{
					dividerTriangle.color = new Color(color.r, color.g, color.b, dividerTriangle.color.a - (dividerAlphaFadeSpeed * Time.deltaTime));
					if (dividerTriangle.color.a < dividerTriangle.targetAlpha)
						dividerTriangle.targetAlpha = (Random.value * (maxDividerAlpha - minDividerAlpha)) + minDividerAlpha;
				}

				dividerTriangle.alphaScale = totalAlpha;

				if ((dividerTriangle.anchorVertices[0].x <= 100 && dividerTriangle.anchorVertices[1].x <= 100) || (dividerTriangle.anchorVertices[0].x >= 1800 && dividerTriangle.anchorVertices[1].x >= 1800))
					dividerTriangle.SetRovingVertex(new Vector3(Mathf.Clamp(target.transform.position.x, 92, 1823), target.transform.position.y, 0));
				else
					dividerTriangle.SetRovingVertex(target.transform.position);
			}
		}
	}

	public void TrackBackToStartingPoint()
	{
		// Called per triangle every frame, but once the target is BallTracker further calls are
		// ignored, so the tween is not restarted.
		if (target.name != "BallTracker")
		{
			Vector3 ballPos = target.transform.position;

			if (ballPos.x < 95)
				ballPos = new Vector3(95, ballPos.y, ballPos.z);

			if (ballPos.x > 1820)
				ballPos = new Vector3(1820, ballPos.y, ballPos.z);


			target = GameObject.Find("BallTracker");

			target.transform.position  = ballPos;

			// When the 1.75 second tween ends, iTween calls TargetBall on this object by name,
			// pointing the prism back at the round's ball.
			iTween.MoveTo(target, iTween.Hash("time", 1.75f, "position", roundInfo.startingPoint.transform.position, "oncomplete", "TargetBall", "onCompleteTarget", gameObject));
		}
	}

	private void TargetBall()
	{
		target = roundInfo.ball.gameObject;
	}
	#endregion
}
