/*
 * Flies one rocket on a precomputed arc from its launch point to a slightly jittered target,
 * exploding near the target or on touching anything but its owner's robot. Init sets the motion
 * and attaches the flame; Update then steps velocity and position each frame until Explode runs,
 * and a lifetime counter removes the rocket after 10 s regardless.
 */
using System;
using UnityEngine;

public class RN_Rocket : MonoBehaviour {
    int ownerHexID;
    RN_RobotMesh ownerRobotMesh;

    const float fMaxAllowedLifetime = 10f;

    /// <summary>
    /// Guards Explode so the flame removal, sound and effect happen once, whether triggered by
    /// proximity or by a collider.
    /// </summary>
    bool bHasExploded = false;

    float fTimeItWillLand = 0;
    float fCreationCounter;

    Vector3 vSpeed,vAccel;
    Vector3 vStartPos,vTargetPos;

    Transform flameBone;
    Transform[] transformList;
    public ParticleSystem explosionWithSound, explosionWithoutSound;
    public ParticleSystem flame;

    float fGravity = 20f;

    public RN_Rocket() {}

    void Start () {   
    }

    Vector3 RandomVector(float fMax) {
        return new Vector3( UnityEngine.Random.Range(-fMax,fMax),
                            UnityEngine.Random.Range(-fMax,fMax),
                            0f);
    }

    Transform RN_FindTransform(string _name) {
        foreach (Transform t in transformList) {
            if (t.name == _name) {
                return t;
            }
        }
        
        return null;
    }

    public void Init(   RN_RobotMesh _ownerRobotMesh, int _ownerHexID,
                        Vector3 _vStartPos,Vector3 _vTargetPos) {

        ownerRobotMesh = _ownerRobotMesh;
        ownerHexID = _ownerHexID;
        vStartPos = _vStartPos;
        // Target is moved by up to 1 unit in x and y so several rockets do not land on one point.
        vTargetPos = _vTargetPos+RandomVector(1);

        fTimeItWillLand = UnityEngine.Random.Range(1f,2.5f);
        
        vAccel = new Vector3(0,0,fGravity);
        Vector3 ds = vTargetPos-vStartPos;
        // Start velocity chosen so that v·T + a·T²/2 equals ds at time T. Example: T = 2, ds =
        // (4,0,0) gives v = (2,0,-20), and after 2 s z = -40 + 40 = 0.
        vSpeed = ds/fTimeItWillLand - vAccel*fTimeItWillLand/2;
        
        transformList = transform.GetComponentsInChildren<Transform>();
        flameBone = RN_FindTransform("Particle");

        // The prefab reference is replaced by the spawned instance, which is what Explode later
        // destroys.
        flame = Instantiate(flame, flameBone.transform.position,
                                    flameBone.transform.rotation)
                                as ParticleSystem;
        
        flame.transform.parent = flameBone.transform.parent;
        fCreationCounter = 0;

        if (Application.platform==RuntimePlatform.Android) {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }
    }

    void Explode() {
        if (bHasExploded==false) {
            Destroy(flame.gameObject);
            PlayExplosionSound();
            Instantiate(explosionWithoutSound, transform.position,
                                                transform.rotation);
            renderer.enabled = false;
            Destroy(gameObject,3);
        }
        bHasExploded = true;
    }

    private void PlayExplosionSound() {
        if (ownerRobotMesh.gm.soundManager.bEnabled==false) {
            print("ownerRobotMesh.gm.soundManager.bEnabled is false");
            return;
        }

        int soundIndex = UnityEngine.Random.Range(RN_SoundManager.EXPLOSION_1, RN_SoundManager.EXPLOSION_6 + 1);
        ownerRobotMesh.gm.soundManager.PlaySoundExternalAudioSource(soundIndex,gameObject);
    }

    void DestroyIfTargetIsNear() {
        // Explodes within 2 units of the target (squared distance below 4), since per-frame steps
        // need not pass through the exact point.
        if ((transform.position-vTargetPos).sqrMagnitude<4) {
            Explode();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (bHasExploded==false) {
            // A collider named after the owner's hex id is ignored so the rocket does not burst on
            // its own robot; any other name, including non-robot ones giving -1, explodes it.
            int otherID = ownerRobotMesh.ParseIdFromName(other.name);
            if (otherID!=ownerHexID) {
                Explode();
            }
        }
    }

    void DestroyIfLifetimeExpired() {
        fCreationCounter += Time.deltaTime;
        if (fCreationCounter >= fMaxAllowedLifetime) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Velocity is updated before position each frame; motion stops after the explosion while the
    /// lifetime count keeps running.
    /// </summary>
    void Update() {
        if (bHasExploded==false) {
            vSpeed = vSpeed + vAccel*Time.deltaTime;
            transform.position += vSpeed*Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(vSpeed);
            DestroyIfTargetIsNear();
        }
        DestroyIfLifetimeExpired();
    }
}
