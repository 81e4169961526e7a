/*
 * Drives one robot's animated model on the board: its attack and idle animations, its facing, the
 * rank accessories shown for its troop count, and the rockets and stones it spawns. Init has to be
 * called first; it caches the child transforms, renames the body child so colliders can be matched
 * to the hex unit id, and attaches the hat and shoulder straps. Each frame an outside caller runs
 * UpdateRotationAndAnimation, which dispatches on state to a per-state update and turns the model
 * toward the angle set by SetTarget. PlayAttackAnimation picks one attack; each attack returns to
 * idle on its own except the gun loop, which ends through FinishRobotAnim.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class RN_RobotMesh : MonoBehaviour {

    /// <summary>
    /// Values for the state field; each A/B pair is a two-phase attack whose second clip starts
    /// once the first stops playing.
    /// </summary>
    const int
        STATE_IDLE                  = 0,
        STATE_ATTACKING_GUN         = 1,
        STATE_DEAD                  = 2,
        STATE_ROCKET_LAUNCHING      = 3,
        STATE_SINGLE_HEADSHOT_A     = 4,
        STATE_SINGLE_HEADSHOT_B     = 5,
        STATE_THROW_STONE_A         = 6,
        STATE_THROW_STONE_B         = 7;
    
    /// <summary>
    /// Troop counts at which accessories appear: shoulder straps from 10, the hat as well from 25.
    /// </summary>
    const int
        TROOP_NUMBER_MESH_SHOULDER  = 10,
        TROOP_NUMBER_MESH_NAPOLEON  = 25;

    /// <summary>
    /// Rockets start 0.2 s into the launch loop, then one leaves every 0.6 s.
    /// </summary>
    const float fTimeForStartingLaunchingRockets = 0.2f;
    const float fRocketLaunchRate = 0.6f;

    /// <summary>
    /// Desired facing in whole degrees, written by SetTarget and ResetRotation and turned into the
    /// model's x euler angle each frame.
    /// </summary>
    int
        iDesiredAngle=0;
    
    bool bIsAboutToDie=false;

    float fRotationSpeed = 3f;

    List<AnimationState> states;
    public Renderer renderer;
    /// <summary>
    /// Two muzzle effects, one per side; SetIfAttackerOrDefender copies the matching one into
    /// muzzleParticle, which every attack uses.
    /// </summary>
    public RN_MuzzleParticle muzzleParticleAttacker, muzzleParticleDefender;
    private RN_MuzzleParticle muzzleParticle;

    Transform hat,shoulder, hand ;
    public Transform meshShoulderStrapPrefab;
    public Transform meshNapoleonHatPrefab;
    public Transform meshNapoleonHat;
    public RN_Rocket rocketPrefab;
    public RN_ThrowableStone stonePrefab;

    public RN_RobotMesh enemyRobotMesh;

    Transform meshShoulderStrapL,meshShoulderStrapR;
    
    /// <summary>
    /// Current state and the state seen on the previous update; a difference between them zeroes
    /// fTimeSincePrevState.
    /// </summary>
    int state=0,prevState=0;
    float fTimeSincePrevState;

    RN_HexUnit hexUnit;

    public RN_GameManager gm;

    Vector3 vTarget;

    public bool bIsAttacker;

    /// <summary>
    /// Child transforms cached once by Init; RN_FindTransform searches only this list, so objects
    /// parented later, such as the accessories, are not found through it.
    /// </summary>
    Transform[] transformList;

    float fRocketLaunchCounter;
    float fRocketLaunchRateCounter;

    void PlaySound(int soundID) {
        gm.soundManager.PlaySoundExternalAudioSource(soundID,gameObject);
    }

    public RN_RobotMesh() {}

    public void SetEnemyRobotMesh(RN_RobotMesh _enemyRobotMesh) {
        enemyRobotMesh = _enemyRobotMesh;
    }

    /// <summary>
    /// Returns the hex id from a collider name, "RobotMesh 12" giving 12. Names without that
    /// prefix, including "RobotMeshGroup 12", give -1, and a remainder that is not a number gives 0
    /// because TryParse sets its out value to 0 on failure.
    /// </summary>
    public int ParseIdFromName(string _name) {
        const string namePrefix = "RobotMesh ";
        int id=-1;

        if (_name.Contains(namePrefix)==true) {
            _name = _name.Replace(namePrefix,string.Empty);
            int.TryParse(_name,out id);
        }
        return id;
    }

    /// <summary>
    /// Applies one colour to the body's rim material and to all three accessories, so Init must
    /// already have created them.
    /// </summary>
    public void SetColor(Color c) {
        SetRimColor(c);
        SetShoulderStrapColor(c);
        SetNapoleonHatColor(c);
    }

    /// <summary>
    /// Shows rank accessories by troop count, taken from the unit's total or, when asked, from its
    /// extra troops alone. A hidden body returns at once so accessories never show without it. For
    /// 12 troops: not below 10 but below 25, so straps only.
    /// </summary>
    public void UpdateMeshAccessory(bool bIsAccordingOnExtraTroops = false) {

        if (renderer.enabled==false) {
            return;
        }

        int troopsAmount = bIsAccordingOnExtraTroops==false?    hexUnit.GetTroopsAmount()
                                                            :   hexUnit.extraTroops;

        if (troopsAmount < TROOP_NUMBER_MESH_SHOULDER) {
            meshNapoleonHat.renderer.enabled = false;
            meshShoulderStrapL.renderer.enabled = false;
            meshShoulderStrapR.renderer.enabled = false;
        } else if (troopsAmount < TROOP_NUMBER_MESH_NAPOLEON) {
            meshNapoleonHat.renderer.enabled = false;
            meshShoulderStrapL.renderer.enabled = true;
            meshShoulderStrapR.renderer.enabled = true;
        } else { //amount >= TROOP_NUMBER_MESH_NAPOLEON
            meshNapoleonHat.renderer.enabled = true;
            meshShoulderStrapL.renderer.enabled = true;
            meshShoulderStrapR.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Toggles the body and its collider, found by the name Init gave it, so a hidden robot cannot
    /// be hit. Showing it again recomputes the accessories from the troop count rather than
    /// restoring earlier flags.
    /// </summary>
    public void ChangeVisibility(bool bIsVisible) {
        renderer.enabled = bIsVisible;
        RN_FindTransform("RobotMesh " + hexUnit.id).collider.enabled = bIsVisible;

        if (bIsVisible == false) {
            meshNapoleonHat.renderer.enabled = false;
            meshShoulderStrapL.renderer.enabled = false;
            meshShoulderStrapR.renderer.enabled = false;
        } else {
            UpdateMeshAccessory(false);
        }
    }

    public void SetIfAttackerOrDefender(bool _bIsAttacker) {
        bIsAttacker = _bIsAttacker;
        muzzleParticle =    bIsAttacker==true?  muzzleParticleAttacker :
                                                muzzleParticleDefender;
    }

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// True with probability 1/max, as the integer Range excludes max; Chance(2) is a coin flip.
    /// </summary>
    bool Chance(int max) {
        return UnityEngine.Random.Range(0,max)==0;
    }
    
    /// <summary>
    /// While the loop clip plays, time is first counted past 0.2 s and only then toward 0.6 s, so
    /// the first rocket leaves about 0.8 s in and later ones every 0.6 s, with any time beyond 0.6
    /// dropped at each reset. Once the clip stops, the hatch closes and the robot goes idle.
    /// </summary>
    void UpdateRocketLaunchingState() {
        if (animation.IsPlaying("TripleRocketLaunchLoop")==true) {
            fRocketLaunchCounter += Time.deltaTime;

            if (fRocketLaunchCounter > fTimeForStartingLaunchingRockets) {
                fRocketLaunchRateCounter += Time.deltaTime;
                
                if (fRocketLaunchRateCounter >= fRocketLaunchRate) {
                    fRocketLaunchRateCounter=0f;
                    LaunchRocket();
                }
            }
            
        } else {
            animation.Play("RocketHatchClose");
            FinishRobotAnim(false);
        }
    }

    /// <summary>
    /// Returns to idle and stops automatic fire; this is how the gun state, which never leaves on
    /// its own, is ended.
    /// </summary>
    public void FinishRobotAnim(bool bDidHeDied) {
        state = STATE_IDLE; // in order to get back to idle state
        muzzleParticle.StopAutomaticFire();
    }
    
    Transform RN_FindTransform(string _name) {
        foreach (Transform t in transformList) {
            if (t.name == _name) {
                return t;
            }
        }

        return null;
    }

    // Need to call after everything is set in RN_RobotUnit class
    public void Init(RN_HexUnit _hexUnit, RN_GameManager _gameManager, RN_MuzzleParticle _muzzleParticleAttacker, RN_MuzzleParticle _muzzleParticleDefender) {
        // Resets facing and binds the model to its hex unit and game manager; the rest of the
        // class relies on these fields being set.
        iDesiredAngle = 0;
        name = "RobotMeshGroup " + _hexUnit.id;
        renderer = GetComponentInChildren<Renderer>();
        muzzleParticleAttacker = _muzzleParticleAttacker;
        muzzleParticleDefender = _muzzleParticleDefender;
        hexUnit = _hexUnit;
        gm = _gameManager;
        
        // Cached before the accessories are created, so the list holds only the model's own
        // children.
        transformList = transform.GetComponentsInChildren<Transform>();

        // Renaming the body child to "RobotMesh <id>" lets ParseIdFromName map a hit collider back
        // to this unit and lets ChangeVisibility find it again.
        RN_FindTransform("Cylinder003").name = "RobotMesh " + _hexUnit.id;
        hat = RN_FindTransform("Hat_Position");
        hand = RN_FindTransform("Particle");

        Vector3 forward = new Vector3(0f,0f,0.15f);
        
        // Napoleon hat
        meshNapoleonHat = Instantiate(meshNapoleonHatPrefab ,
                                    hat.position+forward,
                                    Quaternion.Euler(180,0,90)) as Transform;
        // Accessories are parented to bones so they follow the animation; the two straps use
        // mirrored z rotations of 90 and 270 degrees.
        meshNapoleonHat.parent = hat;

        // Right shoulder stap
        shoulder = RN_FindTransform("Shoulder_Strap_Right");
        meshShoulderStrapR =  Instantiate(meshShoulderStrapPrefab ,
                                    shoulder.position,
                                    Quaternion.Euler(180,0,90)) as Transform;
        meshShoulderStrapR.parent = shoulder;

        // Left shoulder stap
        shoulder = RN_FindTransform("Shoulder_Strap_Left");
        meshShoulderStrapL = Instantiate(meshShoulderStrapPrefab ,
                                    shoulder.position,
                                    Quaternion.Euler(180,0,270)) as Transform;
        meshShoulderStrapL.parent = shoulder;

        SetIfAttackerOrDefender(true);
        muzzleParticle = _muzzleParticleAttacker;

        // On Android shadow casting and receiving are switched off for the body and all three
        // accessories.
        if (Application.platform==RuntimePlatform.Android) {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
            meshShoulderStrapR.renderer.castShadows = false;
            meshShoulderStrapL.renderer.castShadows = false;
            meshShoulderStrapR.renderer.receiveShadows = false;
            meshShoulderStrapL.renderer.receiveShadows = false;
            
            meshNapoleonHat.renderer.receiveShadows = false;
            meshNapoleonHat.renderer.castShadows = false;
        }
    }

    /// <summary>
    /// Phase A of a stone throw: the stone is spawned at Stone_Position and given the target now,
    /// but is released only in UpdateStoneThrowState once this clip ends. The sound is drawn from
    /// ROBOT_1 to ROBOT_8 inclusive, as the integer Range excludes its upper bound.
    /// </summary>
    void PlayStoneThrowAnimation() {
        animation.Play("ThrowRock_A");
        this.state = STATE_THROW_STONE_A;

        Transform t = RN_FindTransform("Stone_Position");
        stone = Instantiate(    stonePrefab ,
                                t.transform.position,
                                t.transform.rotation) as RN_ThrowableStone;

        stone.Init(this,t,hexUnit.id,vTarget);
        PlaySound(UnityEngine.Random.Range(RN_SoundManager.ROBOT_1, RN_SoundManager.ROBOT_8 + 1));
    }

    /// <summary>
    /// Aims the muzzle effect from the hand along the line to vTarget, so SetTarget has to be
    /// called before an attack.
    /// </summary>
    void PlayGunAttackAnimation() {
        muzzleParticle.SetPosition(hand.transform.position);
        muzzleParticle.SetRotation(Quaternion.LookRotation(vTarget-transform.position));
        state = STATE_ATTACKING_GUN;
        fTimeSincePrevState = 0;
        animation.Play("TripleAttackLoop");
        muzzleParticle.StartAutomaticFire();
        PlaySound(RN_SoundManager.AUTOMATIC_GUN);
    }
    
    /// <summary>
    /// Each rocket receives this mesh and the hex id, which it uses to ignore this robot's own
    /// collider, and flies from the pod toward vTarget.
    /// </summary>
    void LaunchRocket() {
        Transform t = RN_FindTransform("Rocket_Pod");
        Quaternion q = Quaternion.Euler(0f,180f,180f);
        RN_Rocket r =   Instantiate(rocketPrefab , t.transform.position, q)
                        as RN_Rocket;
        r.Init(this,hexUnit.id,t.transform.position, vTarget);
    }

    void PlayRocketLaunchingAnimation() {
        PlaySound(RN_SoundManager.ROCKET_ON_AIR);
        state = STATE_ROCKET_LAUNCHING;
        animation.Play("TripleRocketLaunchLoop");
        fRocketLaunchCounter=0f;
        fRocketLaunchRateCounter=0f;
    }

    /// <summary>
    /// Picks one of four attacks with equal chance. The headshot and stone throw are started
    /// through Invoke after up to 1 s and 0.1 s, and state stays unchanged until they run.
    /// </summary>
    public void PlayAttackAnimation() {
        int iChance = UnityEngine.Random.Range(0, 4);
        switch (iChance) {
            case 0:
                PlayRocketLaunchingAnimation();
                break;
            case 1:
               Invoke("PlaySingleHeadShotAnimation",UnityEngine.Random.Range(0f, 1f));
                break;
            case 2:
                PlayGunAttackAnimation();
                break;
            case 3:
                Invoke("PlayStoneThrowAnimation",UnityEngine.Random.Range(0f, 0.1f));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Phase A of the single shot; the shot itself fires when this clip ends.
    /// </summary>
    void PlaySingleHeadShotAnimation() {
        state = STATE_SINGLE_HEADSHOT_A;
        animation.Play("SingleHeadShot_A");
        PlaySound(RN_SoundManager.PISTOL_COCK);
    }

    /// <summary>
    /// Only the body's second material takes the rim colour.
    /// </summary>
    public void SetRimColor(Color rimColor) {
        renderer.materials[1].color = rimColor;
    }

    void SetNapoleonHatColor(Color color) {
        meshNapoleonHat.renderer.material.color = color;
    }
    
    void SetShoulderStrapColor(Color color) {
        meshShoulderStrapL.renderer.material.color = color;
        meshShoulderStrapR.renderer.material.color = color;
    }

    /// <summary>
    /// Keeps the gun loop playing and the muzzle following the hand and target for as long as this
    /// state lasts.
    /// </summary>
    void UpdateAttackingGunState() {
        if (animation.IsPlaying("TripleAttackLoop") == false) {
            animation.Play("TripleAttackLoop");
        }

        muzzleParticle.SetPosition(hand.transform.position);
        muzzleParticle.SetRotation(Quaternion.LookRotation(vTarget-transform.position));
    }

    /// <summary>
    /// After a death clip ends, returns to idle with one of the two idle clips chosen at random.
    /// </summary>
    void DeadStateUpdate() {
        if (!animation.IsPlaying("DeathForward") &&
                !animation.IsPlaying("DeathBackward")) {
            state = STATE_IDLE;

            if (UnityEngine.Random.Range(0,2)==0) {
                animation.Play("Idle1");
            } else {
                animation.Play("Idle2");
            }
        }
    }

    public void StopSoundIfIdle() {
        gm.soundManager.StopIdleSound(gameObject);
    }

    void UpdateIdleState() {
        // Breathing idles start at random per frame: 1 in 800 for an attacker, 1 in 1400 for a
        // defender, so at 60 fps an attacker breathes about every 13 s on average. Nothing starts
        // while the camera is focusing, the AI is playing, or an idle clip is still running.
        if (Chance(!bIsAttacker? 1400:800)) {
            // these sounds are for breathing sounds
            if (gm.rnCamera.IsFocusingNow()==true) {
                return;
            }
            if (gm.IsAiPlayingNow()==true) {
                return;
            }
            
            if (!animation.IsPlaying("Idle1") &&
                    !animation.IsPlaying("Idle2")) {
                
                if (Chance(2)) {
                    PlaySound(RN_SoundManager.ROBOT_IDLE_1);
                    animation.Play("Idle1");
                } else {
                    PlaySound(RN_SoundManager.ROBOT_IDLE_2);
                    animation.Play("Idle2");
                }
            }
        }
    }
    
    /// <summary>
    /// Stone spawned in phase A and released in phase B, shared between PlayStoneThrowAnimation and
    /// this update.
    /// </summary>
    RN_ThrowableStone stone;
    void UpdateStoneThrowState() {
        if (state==STATE_THROW_STONE_A) {
            if (animation.IsPlaying("ThrowRock_A")==false) {
                state = STATE_THROW_STONE_B;
                animation.Play("ThrowRock_B");
                PlaySound(UnityEngine.Random.Range(RN_SoundManager.ROBOT_1, RN_SoundManager.ROBOT_8 + 1));
                stone.BeThrown();
            }
        } else {
            if (state == STATE_THROW_STONE_B) {
                if (animation.IsPlaying("ThrowRock_B")==false) {
                    state = STATE_IDLE;
                }
            }
        }
    }

    /// <summary>
    /// Phase B starts and the shot fires once clip A stops playing; the robot goes idle once clip B
    /// stops.
    /// </summary>
    void UpdateSingleHeadShotState() {
        if (state==STATE_SINGLE_HEADSHOT_A) {
            if (animation.IsPlaying("SingleHeadShot_A")==false) {
                state = STATE_SINGLE_HEADSHOT_B;
                animation.Play("SingleHeadShot_B");
                ShootSingleHeadShot();
            }
        }
        
        if (state==STATE_SINGLE_HEADSHOT_B) {
            if (animation.IsPlaying("SingleHeadShot_B")==false) {
                state = STATE_IDLE;
            }
        }
    }

    void ShootSingleHeadShot() {
        muzzleParticle.SetPosition(hand.position);
        muzzleParticle.SetRotation(Quaternion.LookRotation(vTarget-transform.position));
        PlaySound(RN_SoundManager.ROBOTIC_EXPLOSION);
        muzzleParticle.ShootBigParticle();
    }

    /// <summary>
    /// Has to be called every frame from outside, as Update is empty. fTimeSincePrevState is zeroed
    /// on the first call after a state change. Facing keeps y at -90 and z at 90, sets x from
    /// iDesiredAngle, and eases toward it by a 3·deltaTime lerp, about 5% of the remaining turn per
    /// frame at 60 fps.
    /// </summary>
    public void UpdateRotationAndAnimation() {
        Quaternion q = transform.rotation;
        Vector3 v = q.eulerAngles;
        
        fTimeSincePrevState += Time.deltaTime;

        if (prevState != state) {
            fTimeSincePrevState = 0f;
        }
        prevState = state;

        switch (state) {
            case STATE_IDLE:
                UpdateIdleState();
                break;
            case STATE_ATTACKING_GUN:
                UpdateAttackingGunState();
                break;
            case STATE_ROCKET_LAUNCHING:
                UpdateRocketLaunchingState();
                break;
            case STATE_SINGLE_HEADSHOT_A:
            case STATE_SINGLE_HEADSHOT_B:
                UpdateSingleHeadShotState();
                break;
            case STATE_THROW_STONE_A:
            case STATE_THROW_STONE_B:
                UpdateStoneThrowState();
                break;
        }

        v.y = -90f;
        v.z = 90f; 
                            
        // Example: a target straight along +y gives iDesiredAngle -90 and x = 180, while
        // ResetRotation's 90 gives x = 0.
        v.x =  -iDesiredAngle+90;

        transform.rotation = Quaternion.Lerp(   transform.rotation,
                                                Quaternion.Euler(v),
                                                fRotationSpeed*Time.deltaTime);
    }
    /// <summary>
    /// Stores the target and derives the facing from the x–y direction to it, negated and truncated
    /// to whole degrees: a target along +x gives 0, one along +y gives -90.
    /// </summary>
    public void SetTarget(Vector3 target) {
        vTarget = target;

        Vector3 subtracted = target-transform.position;
        iDesiredAngle = -(int)((180f/Math.PI)*Mathf.Atan2(subtracted.y,subtracted.x));
    }

    public void ResetRotation() {
        iDesiredAngle = 90;
    }

    void Update() {
    }
}
