/*
 * A stone follows a robot bone until it is thrown, then flies under constant acceleration along +z
 * toward a jittered target. Init sets the owner, the bone and the target. BeThrown takes the
 * current position as the start and solves for the launch velocity, and Update integrates the
 * motion. Reaching the target or touching another hex's trigger bounces it with a metal sound that
 * plays once, and it is destroyed four seconds after Init.
 */
using UnityEngine;

public class RN_ThrowableStone : MonoBehaviour 
{
    private float fGravity = 20.0f;

    private const float fMaxAllowedLifetime = 4.0f;
    private Transform robotStoneBone;
    private int ownerHexID;
    private RN_RobotMesh ownerRobotMesh;
    private float fTimeItWillLand;
    private Vector3 vSpeed;
    private Vector3 vAccel;
    private Vector3 vStartPos;
    private Vector3 vTargetPos;
    private float fCreationCounter;

    private bool bIsThrownYet;
    private bool bIsHitSoundPlayed;

	// Use this for initialization
	void Start () {}

    private void PlayHitSound()
    {
        if (bIsHitSoundPlayed)
        {
            return;
        }

        // The integer Random.Range excludes its upper bound, hence the +1, so METAL_HIT_3 (8) can
        // be picked.
        int soundId = Random.Range(RN_SoundManager.METAL_HIT_1, RN_SoundManager.METAL_HIT_3 + 1);
        ownerRobotMesh.gm.soundManager.PlaySoundExternalAudioSource(soundId, gameObject);
        bIsHitSoundPlayed = true;
        print("Hit");
    }

    private Vector3 RandomVector(float fMaxXY, float fMinZ, float fMaxZ)
    {
        return new Vector3(Random.Range(-fMaxXY, fMaxXY), Random.Range(-fMaxXY, fMaxXY), Random.Range(fMinZ, fMaxZ));
    }

    public void BeThrown()
    {
        bIsThrownYet = true;

        vStartPos = transform.position;
        vAccel = new Vector3(0, 0, fGravity);
        Vector3 vDistance = vTargetPos - vStartPos;
        // Solves d = v·t + a·t²/2 for v so the stone reaches the target at fTimeItWillLand.
        // Example: t = 0.2 and distance (1, 0, -5) give v = (5, 0, -25) - (0, 0, 2) = (5, 0, -27),
        // and -27·0.2 + 10·0.04 = -5. The per-frame integration lands it only approximately.
        vSpeed = vDistance / fTimeItWillLand - vAccel * fTimeItWillLand / 2;
    }

    public void Init(RN_RobotMesh _ownerRobotMesh, Transform _robotStoneBone, int _ownerHexID, Vector3 _vTargetPos)
    {
        ownerRobotMesh = _ownerRobotMesh;
        ownerHexID = _ownerHexID;
        robotStoneBone = _robotStoneBone;
        // The target is jittered by up to 0.2 in x and y and moved 5 to 6 units along -z.
        vTargetPos = _vTargetPos - RandomVector(0.2f, 5.0f, 6.0f);
        fTimeItWillLand = Random.Range(0.15f, 0.3f);
        vAccel = new Vector3(0, 0, fGravity);
        Vector3 vDistance = vTargetPos - vStartPos;
        vSpeed = vDistance / fTimeItWillLand - vAccel * fTimeItWillLand / 2;
        vSpeed = Vector3.ClampMagnitude(vSpeed, 5);
        fCreationCounter = 0.0f;

        //Disable shadows on IPhone to improve performance
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }
    }

    private void HitAndFall()
    {
        // Reverses the x and y velocity, keeps z and scales the speed by 0.8; later trigger hits
        // flip it again but play no sound.
        vSpeed = new Vector3(-vSpeed.x, -vSpeed.y, vSpeed.z) * 0.8f;
        PlayHitSound();
    }

    private void DestroyIfTargetIsNear()
    {
        // A squared distance under 3 means within about 1.73 units, and a stone that has hit
        // bounces no more. This check also runs before the throw, while the stone follows the
        // bone.
        if (!bIsHitSoundPlayed && (transform.position - vTargetPos).sqrMagnitude < 3)
        {
            HitAndFall();
        }
    }

    void OnTriggerEnter (Collider other)
    {
        int otherHexID;
        otherHexID = ownerRobotMesh.ParseIdFromName(other.name);
        // Triggers from the owner's own hex are ignored; every other trigger bounces the stone.
        if (otherHexID != ownerHexID)
        {
            HitAndFall();
        }
    }

    private void DestroyIfLifetimeExpired()
    {
        // The counter starts in Init, so time spent following the bone counts toward the 4-second
        // lifetime.
        fCreationCounter += Time.deltaTime;
        if (fCreationCounter >= fMaxAllowedLifetime)
        {
            Destroy(gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (bIsThrownYet)
        {
            vSpeed += vAccel * Time.deltaTime;
            transform.position += vSpeed * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(vSpeed);
        }
        else
        {
            transform.position = robotStoneBone.position;
            transform.rotation = robotStoneBone.rotation;
        }

        DestroyIfTargetIsNear();
        DestroyIfLifetimeExpired();
	}
}
