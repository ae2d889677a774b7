/*
 * Drives a computer-controlled player. Each frame, Update reads the Bomber on the same object (who
 * holds the ball, which pickup is held, where the enemy and ball are) and picks a destination,
 * sometimes also exploding, shooting, dropping a pickup or clearing mines. FixedUpdate turns that
 * destination into a movement direction on the Bomber. The level sets the scoring chance in
 * SetLevel and the random tuning in ReRandomizeVars. Two pause timers, set by AddModifiedStupidTax
 * after actions and collisions, suspend decisions and slow movement.
 */
using System;
using UnityEngine;

public class AI : MonoBehaviour
{
    public bool AIIsOn;
    public SceneManager sceneManager;
    /// <summary>
    /// Point that FixedUpdate steers toward; normally set through SetDestination, but ShootPoint
    /// and the pause branch of Update write it directly.
    /// </summary>
    private Vector3 destination = Vector3.zero;

    private Bomber bomber;

    /// <summary>
    /// Per-level tuning rerolled by ReRandomizeVars: how near the enemy goal the carrier starts
    /// aiming, how far to lead a moving ball, the two distances that trigger chasing, and the aim
    /// tolerance in degrees.
    /// </summary>
    private float scoringDistance;
    private float leadingPercentage;
    private float ballCloseToMeDistance;
    private float ballCloseToGoalDistance;
    private float angleToShootIn;

    /// <summary>
    /// Set once the carrier gets within scoringDistance of the enemy goal; cleared on any frame the
    /// bomber is not holding the ball.
    /// </summary>
    private bool aiming;

    /// <summary>
    /// The AI defends the right-hand goal and attacks the left, in the 1920 by 1080 space used
    /// throughout.
    /// </summary>
    private Vector3 myGoalPos = new Vector3(1900, 540, 0);
    private Vector3 enemyGoalPos = new Vector3(20, 540, 0);
    /// <summary>
    /// offset skews SetDestination in proportion to distance and is reset to zero by
    /// ReRandomizeVars; blasterOffset is random aim error with radius 250 at level 1, 75 at level 2
    /// and zero otherwise.
    /// </summary>
    private Vector3 offset = Vector3.zero;
    private Vector3 blasterOffset = Vector3.zero;

    /// <summary>
    /// Pause timers in seconds. The idle timer counts down first, with decisions off and movement
    /// at 30%. Then the main timer counts down, with decisions still off and the destination pushed
    /// along the current velocity.
    /// </summary>
    private float stupidnessTax;
    private float stupidnessTaxIdling;
    /// <summary>
    /// Lets the first frame after losing the ball add a 0.35 pause.
    /// </summary>
    private bool hadBall;

    public int level;
    private float scoringPercentage = 0.25f;

    private RoundInfo roundInfo;
    /// <summary>
    /// Vector3.zero means no spot is chosen yet; the prox-bomb branch treats it as the cue to call
    /// PickNewProxbombPlace.
    /// </summary>
    private Vector3 chosenPlaceForProxbomb = Vector3.zero;

    // Use this for initialization
    void Start () {
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        roundInfo = GameObject.Find("RoundInfo").GetComponent<RoundInfo>();
        if (AIIsOn) {
            destination = gameObject.transform.position;
            bomber = gameObject.GetComponent<Bomber>();
        }
        // SetLevel must run before ReRandomizeVars, because both the random ranges and the scoring
        // chance depend on level.
        SetLevel(sceneManager.preferredAILevel);
        ReRandomizeVars();
    }

    /// <summary>
    /// Only the scoring chance is set here: 0.35 for level 1, 0.6 for level 2, and 0.85 for any
    /// other value.
    /// </summary>
    public void SetLevel(int lvl) {
        level = lvl;
        if (level == 1) {
            scoringPercentage = 0.35f;
        } else if (level == 2) {
            scoringPercentage = 0.6f;
        } else {
            scoringPercentage = 0.85f;
        }
    }

    /// <summary>
    /// Does the setup that Start skips when AIIsOn is false; it does not reroll the tuning.
    /// </summary>
    public void TurnAIOn() {
        AIIsOn = true;
        bomber = gameObject.GetComponent<Bomber>();
        destination = gameObject.transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        // Example at level 2 after AddModifiedStupidTax(0.4): 0.1 s idling at 30% speed, then 0.4
        // s more with decisions off, 0.5 s in all.
        stupidnessTaxIdling -= Time.deltaTime;
        if (stupidnessTaxIdling <= 0) {
            stupidnessTaxIdling = 0;
            stupidnessTax -= Time.deltaTime;
            if (stupidnessTax < 0) {
                stupidnessTax = 0;
            } else {
                // The target is ten times the current velocity ahead, so the bomber keeps drifting
                // along its heading.
                destination = gameObject.transform.position + gameObject.rigidbody.velocity * 10;
            }
        }
	    if (AIIsOn && stupidnessTax <= 0) {
            if (!bomber.grabbingball) {
                if (hadBall) {
                    AddModifiedStupidTax(0.35f);
                    hadBall = false;
                }
                aiming = false;
                // True when the enemy is within 100 units of the ball; this bomber's own distance
                // is not compared.
                bool isEnemyMoreClosestToBall = Vector3.Distance(bomber.enemy.transform.position, bomber.ball.transform.position) < 100;
                if (isEnemyMoreClosestToBall && hasFullPickups()) {
                    // Leads the ball along its velocity direction by distance times
                    // leadingPercentage. Example: 400 units away with 0.2 aims 80 units ahead.
                    // Level 1 values are always negative, so it aims behind.
                    SetDestination(bomber.ball.transform.position + bomber.ball.rigidbody.velocity.normalized * (Vector3.Distance(gameObject.transform.position, bomber.ball.transform.position) * leadingPercentage));
                    // Fires only with bullets, from beyond 200 units, while the enemy holds the
                    // ball; aim is the lead point plus the level's random error.
                    if (hasBullets() && Vector3.Distance(gameObject.transform.position, bomber.ball.transform.position) > 200 && bomber.enemy.grabbingball) {
                        ShootPoint(destination + blasterOffset);
                    } else if (hasSpeedBoost()) {
                        UseSpeedBoost();
                        AddModifiedStupidTax(0.2f);
                    }

                    // Level 3 always explodes within 150 units of the enemy. Level 2 does so only
                    // when the enemy holds the ball, with a 1% chance per frame.
                    if (level == 3 && Vector3.Distance(bomber.enemy.transform.position, gameObject.transform.position) < 150) {
                        bomber.Explode();
                    }

                    if (bomber.enemy.grabbingball && level == 2 && Vector3.Distance(bomber.enemy.transform.position, gameObject.transform.position) < 150 && UnityEngine.Random.value < 0.01f) {
                        bomber.Explode();
                    }

                } else {
                    float distFromMe = Vector3.Distance(gameObject.transform.position, bomber.ball.transform.position);
                    float distFromEnemy = Vector3.Distance(bomber.enemy.transform.position, bomber.ball.transform.position);
                    float ballDistFromMyGoal = Vector3.Distance(bomber.ball.transform.position, myGoalPos);

                    // Chase when the ball is near us or our goal, when holding a non-mine pickup,
                    // or, on level 3, when the enemy has the ball and it is nearer our goal than we are.
                    if (ballDistFromMyGoal < ballCloseToGoalDistance || distFromMe < ballCloseToMeDistance || (hasFullPickups() && !hasProxBomb()) || (isEnemyMoreClosestToBall && level == 3 && ballDistFromMyGoal < Vector3.Distance(gameObject.transform.position, myGoalPos))) {
                        //CHASE DOWN BALL
                        Ball ball = bomber.ball.GetComponent<Ball>();
                        // A positive timer means no ball is live. The AI waits near the centre, at
                        // x 1050 on level 3. With over a second left, level 3 instead fetches a
                        // pickup if it holds none.
                        if (roundInfo.timeTilNextBallPops > 0) {
                            //go stand in middle, and wait for ball to show up
                            SetDestination(new Vector3(940, 540, 0));
                            if (level == 3) {
                                SetDestination(new Vector3(1050, 540, 0));
                            }
                            if (level == 3 && roundInfo.timeTilNextBallPops > 1 && !hasFullPickups()) {
                                SetDestination(PosOfNearestPickup());
                            }

                            // The mine search radius shrinks from 400 to 100 in the last second
                            // before the ball appears.
                            if (level == 3) {
                                if (roundInfo.timeTilNextBallPops > 1) {
                                    ConsiderClearingMines(400);
                                } else {
                                    ConsiderClearingMines(100);
                                }
                            }
                        } else {
                            // The ball is live, so the AI runs straight at it, with the same
                            // close-range explode rules as above.
                            SetDestination(bomber.ball.transform.position);
                            if (isEnemyMoreClosestToBall && level == 3 && Vector3.Distance(bomber.enemy.transform.position, gameObject.transform.position) < 150) {
                                bomber.Explode();
                            }

                            if (bomber.enemy.grabbingball && level == 2 && Vector3.Distance(bomber.enemy.transform.position, gameObject.transform.position) < 150 && UnityEngine.Random.value < 0.01f) {
                                bomber.Explode();
                            }
                            if (level == 3) {
                                ConsiderClearingMines(100);
                            }
                        }
                    } else if (hasProxBomb()) {
                        // Walks to the chosen spot and drops the bomb within 20 units; UseProxBomb
                        // then clears the spot so the next bomb picks afresh.
                        if (chosenPlaceForProxbomb != Vector3.zero) {
                            SetDestination(chosenPlaceForProxbomb);
                            if (level == 3) {
                                ConsiderClearingMines(150);
                            }
                            if (Vector3.Distance(gameObject.transform.position, chosenPlaceForProxbomb) < 20) {
                                UseProxBomb();
                                AddModifiedStupidTax(0.5f);
                            }
                        } else {
                            // Picking can fail and leave zero, in which case this repeats next
                            // frame; meanwhile the bomber heads for the ball.
                            PickNewProxbombPlace();
                            SetDestination(bomber.ball.transform.position);
                        }
                    } else {
                        // PosOfNearestPickup already falls back to the ball when no pickup exists.
                        SetDestination(PosOfNearestPickup());
                        if (destination == Vector3.zero) {
                            SetDestination(bomber.ball.transform.position);
                        }
                    }
                }
            } else {
                hadBall = true;
                if (aiming) {
                    // Fires only once the ball lies within angleToShootIn degrees of the goal
                    // direction, then rerolls the tuning and pauses 0.5, scaled by level.
                    if (AimingAtGoal()) {
                        bomber.Explode();
                        ReRandomizeVars();
                        AddModifiedStupidTax(0.5f);
                    } else {
                        SetDestination(BetterPosToFireFrom());
                    }
                } else {
                    //HOLD THE BALL
                    //WE HAVE THE BALL
                    if (Vector3.Distance(enemyGoalPos, gameObject.transform.position) < scoringDistance) {
                        // Aiming persists from here until the ball is lost, even if the bomber
                        // moves back out of range.
                        aiming = true;
                    } else {
                        if (hasSpeedBoost()) {
                            UseSpeedBoost();
                            AddModifiedStupidTax(0.2f);
                        }
                        SetDestination(enemyGoalPos);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Heads for the nearest mine within withinDist whose z rotation exceeds 180 degrees; skipped
    /// while the enemy carries the ball. minDist starts at the limit and only drops for a
    /// qualifying mine, so with none the destination stays as it was.
    /// </summary>
    private void ConsiderClearingMines(float withinDist) {
        if (bomber.enemy.grabbingball) {
            return;
        }
        GameObject[] mines = GameObject.FindGameObjectsWithTag("mine");
        float minDist = withinDist;
        Vector3 bestPos = gameObject.transform.position;
        foreach (GameObject mine in mines) {
            float currMineDist = Vector3.Distance(mine.transform.position, gameObject.transform.position);
            if (currMineDist < minDist) {
                if (mine.transform.rotation.eulerAngles.z > 180) {
                    minDist = currMineDist;
                    bestPos = mine.transform.position;
                }
            }
        }

        if (minDist < withinDist) {
            SetDestination(bestPos);
        }
    }

    /// <summary>
    /// Overwrites both timers rather than adding to them. Level 1 gets double plus equal idling
    /// (0.5 gives 1.0 and 0.5), level 2 the amount plus a quarter of idling, other levels a quarter
    /// with no idling.
    /// </summary>
    private void AddModifiedStupidTax(float amount) {
        if (level == 1) {
            stupidnessTax = amount * 2;
            stupidnessTaxIdling =  amount;
        } else if (level == 2) {
            stupidnessTax = amount;
            stupidnessTaxIdling = amount / 4;
        } else {
            stupidnessTax = amount / 4;
            stupidnessTaxIdling = 0;
        }
    }

    /// <summary>
    /// Error grows with distance: with a nonzero offset, far targets are missed by more; with zero
    /// offset the target is used as is.
    /// </summary>
    private void SetDestination(Vector3 d) {
        destination = d + offset * Vector3.Distance(d, gameObject.transform.position);
    }

    /// <summary>
    /// Sends a unit direction, scaled to 0.3 during the idle pause; within 1 unit of the
    /// destination it sends zero.
    /// </summary>
    void FixedUpdate() {
        if (AIIsOn) {
            Vector3 diff = destination - gameObject.transform.position;
            if (diff.magnitude > 1) {
                if (stupidnessTaxIdling <= 0) {
                    bomber.movementDirAI = diff.normalized;
                } else {
                    bomber.movementDirAI = diff.normalized * 0.3f;
                }
            } else {
                bomber.movementDirAI = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Compares the direction from this bomber to the ball with the direction to (0, 540); the
    /// check passes under angleToShootIn degrees.
    /// </summary>
    private bool AimingAtGoal() {
        Vector3 diff = bomber.ball.transform.position - gameObject.transform.position;
        Vector3 toGoal = new Vector3(0, 540) - gameObject.transform.position;
        return Vector3.Angle(diff, toGoal) < angleToShootIn;
    }

    /// <summary>
    /// True once a third mine lies within 300 units of our goal with its z rotation within 90
    /// degrees of 90; it returns as soon as that third match is found.
    /// </summary>
    private bool HaveDefendingMines() {
        GameObject[] mines = GameObject.FindGameObjectsWithTag("mine");
        int countMines = 0;
        foreach (GameObject mine in mines) {
            if (Vector3.Distance(mine.transform.position, myGoalPos) < 300) {
                if (Mathf.Abs(Mathf.DeltaAngle(mine.transform.rotation.eulerAngles.z, 90)) < 90) {
                    countMines++;
                    if (countMines > 2) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Takes both directions perpendicular to the bomber-to-ball line, keeps the one angled closer
    /// to the goal, and returns a point 20 units opposite to it.
    /// </summary>
    private Vector3 BetterPosToFireFrom() {
        Vector3 diff = bomber.ball.transform.position - gameObject.transform.position;
        Vector3 toGoal = new Vector3(0, 540) - gameObject.transform.position;

        float angle = Mathf.Atan2(diff.y, diff.x);

        Vector3 possibleDir1 = new Vector3(Mathf.Cos(angle + Mathf.PI * 0.5f), Mathf.Sin(angle + Mathf.PI * 0.5f), 0);

        Vector3 possibleDir2 = new Vector3(Mathf.Cos(angle - Mathf.PI * 0.5f), Mathf.Sin(angle - Mathf.PI * 0.5f), 0);

        if (Vector3.Angle(possibleDir1, toGoal) < Vector3.Angle(possibleDir2, toGoal)) {
            return gameObject.transform.position - possibleDir1.normalized * 20;
        } else {
            return gameObject.transform.position - possibleDir2.normalized * 20;
        }
    }

    private void PickNewProxbombPlace() {
        // Reset first, so if every attempt lands within 75 units of a collider the result stays
        // zero and the caller retries.
        chosenPlaceForProxbomb = Vector3.zero;
        if (level == 3) {
            // Tries 20 points 200 to 300 units from our goal at -225 to -135 degrees, the arc
            // facing into the field, ignoring layer 9 colliders.
            if (!HaveDefendingMines() && Vector3.Distance(gameObject.transform.position, myGoalPos) < 1200) {
                for (int i = 0; i < 20; i++) {
                    float angle = UnityEngine.Random.value * 90 - 225;
                    Vector3 possible = myGoalPos + (UnityEngine.Random.value * 100 + 200) * new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);

                    int layerMask = 1 << 9;
                    layerMask = ~layerMask;
                    bool cantDrop = Physics.CheckSphere(possible, 75, layerMask);
                    if (!cantDrop) {
                        chosenPlaceForProxbomb = possible;
                        break;
                    }
                }
            } else {
                // Tries points on the line toward the ball, 100 to 200 units out at first; each
                // failure widens the range by 10, up to 100 to 390.
                int maxDist = 100;
                for (int i = 0; i < 20; i++) {
                    float distFromBomber = UnityEngine.Random.value * maxDist + 100;
                    Vector3 possible = gameObject.transform.position + (bomber.ball.transform.position - gameObject.transform.position).normalized * distFromBomber;
                    bool cantDrop = Physics.CheckSphere(possible, 75);
                    if (!cantDrop) {
                        chosenPlaceForProxbomb = possible;
                        break;
                    }
                    maxDist += 10;
                }
            }
        } else {
            // Tries 50 random points with x from 150 to 1770 and y from 50 to 1050.
            for (int i = 0; i < 50; i++) {
                Vector3 possible = new Vector3(UnityEngine.Random.value * (1920 - 300) + 150, UnityEngine.Random.value * (1080 - 80) + 50);
                int layerMask = 1 << 9;
                layerMask = ~layerMask;
                bool cantDrop = Physics.CheckSphere(possible, 75);
                if (!cantDrop) {
                    chosenPlaceForProxbomb = possible;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rerolls tuning per level. Example at level 2 with random value 0.5: scoringDistance 400,
    /// leadingPercentage 0.45.
    /// </summary>
    private void ReRandomizeVars() {
        if (level == 1) {
            scoringDistance = 250 + UnityEngine.Random.value * 400;
            leadingPercentage = -0.5f + UnityEngine.Random.value * 0.4f;
            ballCloseToGoalDistance = 50 + UnityEngine.Random.value * 200;
            ballCloseToMeDistance = 50 + UnityEngine.Random.value * 200;
            blasterOffset = UnityEngine.Random.insideUnitCircle * 250;
        } else if (level == 2) {
            scoringDistance = 250 + UnityEngine.Random.value * 300;
            leadingPercentage = -0.3f + UnityEngine.Random.value * 1.5f;
            ballCloseToGoalDistance = 150 + UnityEngine.Random.value * 300;
            ballCloseToMeDistance = 100 + UnityEngine.Random.value * 300;
            blasterOffset = UnityEngine.Random.insideUnitCircle * 75;
        } else {
            scoringDistance = 400 + UnityEngine.Random.value * 400;
            leadingPercentage = 0.1f + UnityEngine.Random.value * 0.2f;
            ballCloseToGoalDistance = 300 + UnityEngine.Random.value * 200;
            ballCloseToMeDistance = 200 + UnityEngine.Random.value * 100;
            blasterOffset = Vector3.zero;
        }
        // With chance scoringPercentage, the tolerance is tight: 3 to 6 degrees at level 1, 3 to 4
        // at level 3. Otherwise it is 20 to 25 degrees, plus up to 10 more at level 1.
        if (UnityEngine.Random.value < scoringPercentage) {
            angleToShootIn = 3 + UnityEngine.Random.value * (4 - level);
        } else {
            angleToShootIn = 20 + UnityEngine.Random.value * 5;
            if (level == 1) {
                angleToShootIn += UnityEngine.Random.value * 10;
            }
        }
        offset = Vector3.zero;
    }

    private bool hasProxBomb() {
        return bomber.myPickup == PickupType.ProxBomb;
    }

    private bool hasSpeedBoost() {
        return bomber.myPickup == PickupType.SpeedBoost;
    }

    private bool hasBullets() {
        return bomber.myPickup == PickupType.Bullet;
    }

    /// <summary>
    /// True for any held pickup.
    /// </summary>
    private bool hasFullPickups() {
        return bomber.myPickup != PickupType.Empty;
    }

    /// <summary>
    /// Writes destination directly, skipping the offset in SetDestination.
    /// </summary>
    private void ShootPoint(Vector3 target) {
        destination = target;
        if (!hasBullets()) {
            print("trying to shoot when we can't");	
            return;
        }
        if (bomber.myPickup == PickupType.Bullet) {
            bomber.ShootInDirection((target - gameObject.transform.position).normalized);
        } else {
            print("error3");
        }
    }

    /// <summary>
    /// The boost is used by dropping it off with a zero direction.
    /// </summary>
    private void UseSpeedBoost() {
        if (bomber.myPickup == PickupType.SpeedBoost) {
            bomber.DropOff(Vector3.zero);
        } else {
            print ("error1");
        }
    }

    private void UseProxBomb() {
        if (bomber.myPickup == PickupType.ProxBomb) {
            Vector3 dir = -Vector3.right;
            // Near its own goal on level 3, the launch angle is 180 degrees plus up to 90 when the
            // spot is above y 540, and minus up to 90 otherwise. Elsewhere it aims at the enemy
            // goal with ±30 degrees of error at level 1, ±15 at level 2, and none above.
            if (level == 3 && Vector3.Distance(chosenPlaceForProxbomb, myGoalPos) < 350) {
                float angle = 180;
                if (chosenPlaceForProxbomb.y > 540) {
                    angle += UnityEngine.Random.value * 90;
                } else {
                    angle -= UnityEngine.Random.value * 90;
                }
                dir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            } else {
                Vector3 targetDir = enemyGoalPos - gameObject.transform.position;
                float targetAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
                if (level == 1) {
                    targetAngle += UnityEngine.Random.value * 60 - 30;
                } else if (level == 2) {
                    targetAngle += UnityEngine.Random.value * 30 - 15;
                }
                dir = new Vector3(Mathf.Cos(targetAngle * Mathf.Deg2Rad), Mathf.Sin(targetAngle * Mathf.Deg2Rad), 0);
            }
            bomber.DropOff(dir);
        } else {
            print("error1");
        }

        // Cleared after every call, even when no prox bomb was held.
        chosenPlaceForProxbomb = Vector3.zero;
    }

    /// <summary>
    /// Starts from a far sentinel point. A pickup replaces the best only if it is nearer and is not
    /// bullets while bullets are already held. If nothing replaced the sentinel, its magnitude
    /// exceeds 10000 and the ball's position is returned.
    /// </summary>
    private Vector3 PosOfNearestPickup() {
        Vector3 bestPos = new Vector3(100000, 100000);
        GameObject[] pickups = GameObject.FindGameObjectsWithTag("pickup");
        foreach (GameObject pickup in pickups) {
            if (Vector3.Distance(pickup.transform.position, gameObject.transform.position) < Vector3.Distance(bestPos, gameObject.transform.position)) {
                Pickup p = pickup.GetComponent<Pickup>();
                if ((p.type != PickupType.Bullet || !hasBullets())) {
                    bestPos = pickup.transform.position;
                }
            }
        }
        if (bestPos.magnitude > 10000) {
            return bomber.ball.transform.position;
        } else {
            return bestPos;
        }
    }


    /// <summary>
    /// Tries up to 50 points with x from 1300 to 1920 and y from 175 to 725, keeping the first that
    /// a radius-30 sweep ignoring layer 9 reaches unblocked; if all fail, destination is unchanged.
    /// </summary>
    private void pickNewDestination() {
        for (int i = 0; i < 50; i++) {
            Vector3 possible = new Vector3(UnityEngine.Random.value * (1920 - 1300) + 1300, UnityEngine.Random.value * (585 - 35) + 175, 0);
            int layerMask = 1 << 9;
            layerMask = ~layerMask;
            bool wayBlocked = Physics.SphereCast(new Ray(gameObject.transform.position, possible - gameObject.transform.position), 30, (possible - gameObject.transform.position).magnitude, layerMask);
            if (!wayBlocked) {
                destination = possible;
                break;
            }
        }
    }

    /// <summary>
    /// Matches by name prefix: the ball gives a 0.3 pause, another bomber 0.2, replacing any longer
    /// pause in progress.
    /// </summary>
    void OnCollisionEnter(Collision c) {
        if (c.other.name.StartsWith("Ball")) {
            AddModifiedStupidTax(0.3f);
        } else if (c.other.name.StartsWith("Bomber")) {
            AddModifiedStupidTax(0.2f);
        }
    }
}
