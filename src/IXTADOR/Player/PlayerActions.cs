/*
 * Drives a player character on a Unity rigidbody: its movement, combat, magic and effects, with
 * the visual model as a child whose local height is eased separately. Init, which calls
 * InitModelItems, reads settings from PlayerModelDetails and PlayerActionDetails children and
 * caches the references most public methods use. Public calls such as Move, Attack, Jump and Die
 * change a private PlayerState and animator parameters. Each frame, Update applies turning,
 * looking, slope tilt and model height, and FixedUpdate sets the rigidbody velocity from the
 * stored move vector. AnimatorEvents callbacks time footsteps, throws and attack ends, and results
 * go out through the public Action fields.
 */
using UnityEngine;
using System;

namespace IXTADOR.Player {
    public class PlayerActions : MonoBehaviour {
        /// <summary>
        /// The state gates nearly every public call. StartDrink reuses kEating, so drinking is told
        /// apart by the isDrinking flag instead.
        /// </summary>
        private enum PlayerState {
            kNone,
            kIdle,
            kWalk,
            kRun,
            kAttack,
            kGetHit,
            kDie,
            kJump,
            kDrinking,
            kEating
        }

        /// <summary>
        /// Outward hooks, each called only after a null check, so any may stay unset. The bool of
        /// the four step events is isOnWater at the moment of the step. OnShowDrinkButton gets true
        /// on landing on water and false on terrain.
        /// </summary>
        public Action<bool> OnShowDrinkButton;
        public Action OnPlayInvincibilitySound;
        public Action OnPlayJumpSound;
        public Action OnPlayDeathSound;
        public Action OnPlayAttackSound;
        public Action<bool> OnWalkStep;
        public Action<bool> OnRunStep;
        public Action<bool> OnWalkBeforeStep;
        public Action<bool> OnRunBeforeStep;
        public Action OnPlayEatSound;
        public Action OnStopEatSound;
        public Action OnPlayDrinkSound;
        public Action OnStopDrinkSound;
        public Action OnPlaySwimSound;
        public Action OnStopSwimSound;
        public Action OnPlayRunSound;
        public Action OnStopRunSound;
        /// <summary>
        /// Receives the enemy colliders hit by a spell and the damage cast to int, so 12.7 becomes
        /// 12.
        /// </summary>
        public Action<Collider[], int> OnApplyMagicDamage;

        private Transform myTransform;
        private Rigidbody myRigidbody;
        private CapsuleCollider myCollider;
        private AnimatorEvents animatorEvents;
        private ActionEffectHandler effectsHandler;
        private Animator myAnimator;
        private GameObject myModel;
        /// <summary>
        /// Starts as kNone, the enum's zero value, until InitModelItems calls BecomeIdle.
        /// </summary>
        private PlayerState myState;
        /// <summary>
        /// y is forward speed, doubled while fast running, and x is turn input. Update turns by x
        /// times 2 degrees per second, and FixedUpdate drives forward at y units per second.
        /// </summary>
        private Vector2 movingVec;
        /// <summary>
        /// Local height the model eases toward in Update. The Set*Pos methods and the ModelYPos
        /// setter choose it.
        /// </summary>
        private float targetModelYPos;
        private float swimmingYPos;
        private float groundedModelYPos;
        private float flyingModelYPos;
        private float attackModelYPos;
        /// <summary>
        /// Local height of the body while high flying, fixed by StartHighFly as the current height
        /// plus targetModelHighFlyYPos.
        /// </summary>
        private float highFlyingYPos;
        private float targetModelHighFlyYPos;
        private float attackRadius;
        private float sfxVolume;
        private bool isControllable;
        private bool isHighFlying;
        private bool isFastRun;
        private bool isDrinking;
        /// <summary>
        /// Set by StartHighFly and cleared only by a collision in OnCollisionEnter, so it stays
        /// true after EndHighFly while the body descends.
        /// </summary>
        private bool isInAir;
        private bool isOnWater;
        private bool canSwim;
        private bool canFly;
        private bool canChangeModelPos;
        private bool canFlyOnWalk;
        private bool canHighFly;
        /// <summary>
        /// Toggled by each Attack, so consecutive attacks alternate between the two attack
        /// triggers.
        /// </summary>
        private bool isSecondAttack;
        private bool isInvincible;
        private bool canPlayFootStepSound;
        private bool canShowWaterTrail;
        private bool canChangeTransformOnDeath;
        private LayerMask terrainLayer;
        private LayerMask enemyLayer;
        private MagicBall fireBallPrefab;
        private MagicBall iceBallPrefab;
        private Propeller electricityPrefab;
        private Projectile mushroomPrefab;
        private Material invincibleMat;
        /// <summary>
        /// Original renderer materials, cached on the first invincibility so TurnOffInvincibility
        /// can restore them by index.
        /// </summary>
        private Material[] myMats;
        private float invincibleTime;
        private float magicDamageValue;
        private MagicType currentMagicType;
        private SkinnedMeshRenderer[] myRenderers;
        private Transform throwTransform;
        private Transform lookingAtTransform;
        private GameObject waterSpellEffect;
        private GameObject waterSplashEffect;
        private GameObject waterTrailEffect;
        private GameObject[] turboWaterTrailEffect;
        private GameObject idleEffect;
        private GameObject attackEffect;
        private GameObject smokeEffect;
        private GameObject weapon;
        /// <summary>
        /// Authored local z of the water spell effect, captured in Init and reused when the effect
        /// replays after Port.
        /// </summary>
        private float waterSpellZPos;
        private Vector3 modelDeathLocalPos;
        private Vector3 modelDeathLocalAngles;

        /// <summary>
        /// These strings must match the parameter names in the model's Animator controller.
        /// </summary>
        private const string idleAnimKey = "Idle";
        private const string startAnimKey = "Start";
        private const string speedXAnimKey = "SpeedX";
        private const string speedYAnimKey = "SpeedY";
        private const string attackAnimKey = "Attack";
        private const string dieAnimKey = "Death";
        private const string getHitAnimKey = "GotHit";
        private const string inAirAnimKey = "InAir";
        private const string jumpAnimKey = "Jump";
        private const string eatAnimKey = "Eat";
        private const string howlAnimKey = "Howl";
        private const string attack2AnimKey = "Attack2";
        private const string isInWaterAnimKey = "IsInWater";
        private const string isDeadAnimKey = "IsDead";
        private const string deadAnimKey = "Dead";

        /// <summary>
        /// Clears two outward hooks and detaches the four step handlers from the model's
        /// AnimatorEvents, so it no longer calls into this destroyed component.
        /// </summary>
        private void OnDestroy() {
            OnShowDrinkButton = null;
            OnApplyMagicDamage = null;
            animatorEvents.OnWalkStep -= OnWalkStepTrigger;
            animatorEvents.OnRunStep -= OnRunStepTrigger;
            animatorEvents.OnWalkBeforeStep -= OnWalkBeforeStepTrigger;
            animatorEvents.OnRunBeforeStep -= OnRunBeforeStepTrigger;

            if (effectsHandler) {
                effectsHandler.DisableEffects();
            }
        }

        private void Update() {
            // Turning and high-fly lift happen only while walking or running. The turn rate is
            // movingVec.x * 2 degrees per second, so an x of 45 turns 90 degrees per second.
            if (myState == PlayerState.kRun || myState == PlayerState.kWalk) {
                if (isControllable) {
                    myTransform.Rotate(0f, movingVec.x * Time.deltaTime * 2f, 0f);
                }
                // Eases the body's local y toward highFlyingYPos, closing about deltaTime of the
                // remaining gap per frame. The Y freeze from StartHighFly keeps physics from
                // moving it meanwhile.
                if (myState == PlayerState.kRun && isHighFlying) {
                    myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(myTransform.localPosition.x, highFlyingYPos, myTransform.localPosition.z), Time.deltaTime);
                }
            }
            if (isControllable) {
                Look();
                RotateOnSlope();
            }
            // Eases the child model, not the body, at ten times deltaTime. On death with
            // canChangeTransformOnDeath it moves toward the death pose instead of the height
            // target.
            if (canChangeModelPos && myModel) {
                if (myState == PlayerState.kDie && canChangeTransformOnDeath) {
                    myModel.transform.localPosition = Vector3.Lerp(myModel.transform.localPosition, modelDeathLocalPos, Time.deltaTime *10f);
                    myModel.transform.localEulerAngles = Vector3.Lerp(myModel.transform.localEulerAngles, modelDeathLocalAngles, Time.deltaTime *10f);
                } else {
                    myModel.transform.localPosition = Vector3.Lerp(myModel.transform.localPosition, new Vector3(myModel.transform.localPosition.x, targetModelYPos, myModel.transform.localPosition.z), Time.deltaTime * 10f);
                }
            }
            // Copies the move vector into the animator floats. When both components lie in [0,1),
            // such as (0.5, 0.2), it sets kIdle without an animator trigger. Negative values, such
            // as backing up, keep the current state. Skipped while isInAir.
            if (myState != PlayerState.kDie && isControllable && myAnimator && !isInAir) {
                myAnimator.SetFloat(speedYAnimKey, movingVec.y);
                myAnimator.SetFloat(speedXAnimKey, movingVec.x);
                if (movingVec.y < 1f && movingVec.x < 1f && movingVec.y >= 0f && movingVec.x >= 0f && myState != PlayerState.kJump) {
                    myState = PlayerState.kIdle;
                }
            }
        }

        private void FixedUpdate() {
            DoPhysicsCalculations();
        }

        /// <summary>
        /// Any collision ends a jump, and any collision also lands a high-flyer that has already
        /// released its height. Only objects tagged Terrain or Water change the water flag.
        /// </summary>
        private void OnCollisionEnter(Collision other) {
            if (myState == PlayerState.kJump) {
                BecomeIdle();
            }
            if (isInAir && !isHighFlying && canHighFly) {
                isInAir = false;
                BecomeIdle();
            }
            if (other.transform.CompareTag("Terrain") || other.transform.CompareTag("Water")) {
                if (other.transform.CompareTag("Water")) {
                    isOnWater = true;
                    if (OnShowDrinkButton != null) {
                        OnShowDrinkButton(true);
                    }
                    ShowWaterSplashEffect();
                } else {
                    isOnWater = false;
                    CheckToStopMovingSounds();
                    if (OnShowDrinkButton != null) {
                        OnShowDrinkButton(false);
                    }
                }
            }
        }

        /// <summary>
        /// Each physics step replaces horizontal velocity with forward * movingVec.y and keeps the
        /// vertical velocity, so gravity and jumps still act. A y of 6 gives 6 units per second
        /// forward.
        /// </summary>
        private void DoPhysicsCalculations() {
            if (isControllable) {
                if (myState == PlayerState.kWalk || myState == PlayerState.kRun) {
                    Vector3 fwd = transform.TransformDirection(Vector3.forward);
                    Vector3 targSpeed = fwd * movingVec.y;
                    targSpeed.y = myRigidbody.velocity.y;
                    myRigidbody.velocity = targSpeed;
                }

                // After EndHighFly, isInAir stays true until landing, so this 300 upward force
                // pushes against the fall every physics step until a collision clears the flag.
                if (!isHighFlying && isInAir && canHighFly) {
                    myRigidbody.AddForce(Vector3.up * 300f);
                }
            }
        }

        /// <summary>
        /// Acts only while idle, hit or attacking. It turns the body's yaw toward the look target
        /// when the target is closer than 20 units, keeping pitch and roll so the slope tilt is
        /// preserved.
        /// </summary>
        private void Look() {
            if (myState == PlayerState.kIdle || myState == PlayerState.kGetHit || myState == PlayerState.kAttack) {
                if (lookingAtTransform != null) {
                    float distance = Vector3.Distance(lookingAtTransform.position, myTransform.position);
                    if (distance < 20f) {
                        Quaternion newDir = Quaternion.LookRotation(lookingAtTransform.position - myTransform.position);
                        newDir.eulerAngles = new Vector3(myTransform.eulerAngles.x, newDir.eulerAngles.y, myTransform.eulerAngles.z);
                        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, newDir, Time.deltaTime * 5f);
                    }
                }
            }
        }

        /// <summary>
        /// Casts down from the collider center for twice its half-height, which is the full capsule
        /// height. On Terrain it tilts the body toward the hit normal at 2 times deltaTime per
        /// frame. Any other hit, or no hit, snaps pitch and roll to zero and keeps yaw.
        /// </summary>
        private void RotateOnSlope() {
            if (Physics.Raycast(new Ray(myCollider.bounds.center, Vector3.down), out RaycastHit hit, myCollider.bounds.extents.y * 2f, terrainLayer)) {
                if (hit.transform.tag.Equals("Terrain")) {
                    Quaternion newRotation = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
                    newRotation.eulerAngles = new Vector3(newRotation.eulerAngles.x, newRotation.eulerAngles.y, newRotation.eulerAngles.z);
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, newRotation, Time.deltaTime * 2f);
                } else {
                    myTransform.localEulerAngles = new Vector3(0f, myTransform.localEulerAngles.y, 0f);
                }
            } else {
                myTransform.localEulerAngles = new Vector3(0f, myTransform.localEulerAngles.y, 0f);
            }
        }

        /// <summary>
        /// In the air, only the in-air trigger fires and the state is left as it is. On the ground
        /// the state becomes kWalk.
        /// </summary>
        private void Walk() {
            if (myState != PlayerState.kDie) {
                if (isInAir) {
                    myAnimator.SetTrigger(inAirAnimKey);
                } else {
                    myState = PlayerState.kWalk;
                }

                // Models that fly on walk rise to flying height; others take grounded or swim
                // height.
                if (canFlyOnWalk) {
                    SetFlyingPos();
                } else {
                    SetGroundedPos(false);
                }
                ShowWaterTrailEffect(true);
                CheckToPlayMovingSounds();
            }
        }

        /// <summary>
        /// A swimmer on water stays in kWalk even at run speed. The height branch below is then
        /// skipped and the earlier target remains.
        /// </summary>
        private void Run() {
            if (myState != PlayerState.kDie) {
                if (!isOnWater || (isOnWater && !canSwim)) {
                    myState = PlayerState.kRun;
                } else {
                    myState = PlayerState.kWalk;
                }

                if (myState == PlayerState.kRun) {
                    if (canFly) {
                        // Flying models rise only when moving forward. A zero or negative y, such
                        // as turning in place or backing up, returns them to ground height.
                        if (movingVec.y > 0) {
                            SetFlyingPos();
                        } else {
                            SetGroundedPos(false);
                        }
                    } else {
                        SetGroundedPos(false);
                    }
                }
                ShowWaterTrailEffect(true);
                CheckToPlayMovingSounds();
            }
        }

        /// <summary>
        /// Resets the state even from kAttack or kJump, which is how attacks and jumps end; a dead
        /// character is left alone. Moving sounds are stopped here only on water.
        /// </summary>
        private void BecomeIdle() {
            if (myState != PlayerState.kDie) {
                if (isInAir) {
                    myAnimator.SetTrigger(inAirAnimKey);
                } else {
                    myAnimator.SetTrigger(idleAnimKey);
                }
                myState = PlayerState.kIdle;
                SetGroundedPos(false);

                if (isOnWater) {
                    CheckToStopMovingSounds();
                }
            }
        }

        /// <summary>
        /// Does nothing for a model with no fly, swim or height-change flag unless forced. A
        /// swimmer on water gets swim height; everyone else, including forced calls on water, gets
        /// ground height.
        /// </summary>
        private void SetGroundedPos(bool isForcedGround = false) {
            if (canFly || canChangeModelPos || canSwim || isForcedGround) {
                if (isOnWater && !isForcedGround && canSwim) {
                    targetModelYPos = swimmingYPos;
                } else {
                    targetModelYPos = groundedModelYPos;
                }
            }
        }

        private void SetFlyingPos() {
            if (canFly) {
                targetModelYPos = flyingModelYPos;
            }
        }

        /// <summary>
        /// Only flying models change height for attacks.
        /// </summary>
        private void SetAttackingPos() {
            if (canFly) {
                targetModelYPos = attackModelYPos;
            }
        }

        /// <summary>
        /// Attached by Attack, ApplyThrowEffect and OnLaunchMushroom. It detaches itself, so one
        /// attack-end event returns to idle once.
        /// </summary>
        private void OnAttackComplete() {
            animatorEvents.OnAttackComplete -= OnAttackComplete;
            BecomeIdle();
        }

        /// <summary>
        /// Repeated calls restart the timer: CancelInvoke drops the pending end, and Invoke
        /// schedules a new one invincibleTime seconds later. Materials are cached only while the
        /// cache is empty, so a second call does not save the invincible material as the original.
        /// Invoke finds TurnOffInvincibility by name, so renaming that method means updating both
        /// strings.
        /// </summary>
        private void ApplyInvincibility() {
            PlayInvincibilitySound();
            if (myMats == null || myMats.Length == 0) {
                myMats = new Material[myRenderers.Length];
                for (int i = 0; i < myRenderers.Length; i++) {
                    myMats[i] = myRenderers[i].material;
                }
            }
            for (int i = 0; i < myRenderers.Length; i++) {
                myRenderers[i].material = invincibleMat;
            }
            isInvincible = true;
            CancelInvoke("TurnOffInvincibility");
            Invoke("TurnOffInvincibility", invincibleTime);
        }

        /// <summary>
        /// Restores materials by index, so myRenderers must hold the same renderers as when the
        /// cache was filled.
        /// </summary>
        private void TurnOffInvincibility() {
            isInvincible = false;
            for (int i = 0; i < myRenderers.Length; i++) {
                myRenderers[i].material = myMats[i];
            }
        }

        /// <summary>
        /// Like Attack, it halves the body's velocity and switches to attack height. Damage waits
        /// for the animator's throw event, which runs ApplyThrowEffect once with the stored type
        /// and damage.
        /// </summary>
        private void ApplyThrowingItem(MagicType magicType, float damageValue) {
            if (myState != PlayerState.kDie) {
                myState = PlayerState.kAttack;
                currentMagicType = magicType;
                magicDamageValue = damageValue;

                myAnimator.SetFloat(speedYAnimKey, 0f);
                myAnimator.SetFloat(speedXAnimKey, 0f);
                myAnimator.SetTrigger(attackAnimKey);
                SetAttackingPos();
                myRigidbody.velocity /= 2f;
                animatorEvents.OnThrow += ApplyThrowEffect;
            }
        }

        /// <summary>
        /// The swim sound plays only for non-flyers on water. The continuous run sound is used only
        /// by models without per-step footstep sounds, since those get step events instead.
        /// </summary>
        private void CheckToPlayMovingSounds() {
            if (isOnWater && !canFly && OnPlaySwimSound != null) {
                OnPlaySwimSound();
            } else if (OnPlayRunSound != null && !canPlayFootStepSound) {
                OnPlayRunSound();
            }
        }

        /// <summary>
        /// Always stops the swim sound, but stops the run sound only for models that use it.
        /// </summary>
        private void CheckToStopMovingSounds() {
            if (OnStopSwimSound != null) {
                OnStopSwimSound();
            }
            if (OnStopRunSound != null && !canPlayFootStepSound) {
                OnStopRunSound();
            }
        }

        /// <summary>
        /// Runs once per throw event, then waits for the attack-end event to go idle. The mushroom
        /// is spawned at the throw point and parented to it before Throw.
        /// </summary>
        private void OnLaunchMushroom() {
            animatorEvents.OnThrow -= OnLaunchMushroom;
            Projectile mushroom = Instantiate(mushroomPrefab);
            mushroom.transform.SetParent(throwTransform);
            mushroom.transform.localPosition = Vector3.zero;
            mushroom.Throw(myTransform, 1000f);
            if (mushroom.GetComponent<AudioSource>()) {
                mushroom.GetComponent<AudioSource>().volume = sfxVolume;
            }
            animatorEvents.OnAttackComplete += OnAttackComplete;
        }

        /// <summary>
        /// Electricity damages at once every enemy within three times attackRadius of this
        /// collider. Fire and ice balls report their hits later through onApplyDamage. Any type
        /// other than electricity or ice uses the fire ball.
        /// </summary>
        private void ApplyThrowEffect() {
            animatorEvents.OnThrow -= ApplyThrowEffect;

            if (currentMagicType == MagicType.kElectricity) {
                Propeller propeller = Instantiate(electricityPrefab, throwTransform.position, Quaternion.identity);
                propeller.Init(myTransform);
                Collider[] hitColliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, attackRadius * 3f, enemyLayer.value);
                if (OnApplyMagicDamage != null) {
                    OnApplyMagicDamage(hitColliders, (int)magicDamageValue);
                }
                if (propeller.GetComponent<AudioSource>()) {
                    propeller.GetComponent<AudioSource>().volume = sfxVolume;
                }
            } else {
                MagicBall thrownMagic = fireBallPrefab;
                if (currentMagicType == MagicType.kIceBall) {
                    thrownMagic = iceBallPrefab;
                }
                MagicBall magic = Instantiate(thrownMagic);
                magic.transform.SetParent(throwTransform);
                magic.transform.localPosition = Vector3.zero;
                // The callback forwards magicDamageValue as it stands when the hit happens, cast
                // to int, rather than its own damage argument.
                magic.onApplyDamage = (hitColliders, damage) => {
                    if (OnApplyMagicDamage != null) {
                        OnApplyMagicDamage(hitColliders, (int)magicDamageValue);
                    }
                };
                magic.Throw(transform, (int)magicDamageValue, attackRadius, enemyLayer, 1000f);
                if (magic.GetComponent<AudioSource>()) {
                    magic.GetComponent<AudioSource>().volume = sfxVolume;
                }
            }

            animatorEvents.OnAttackComplete += OnAttackComplete;
        }

        private void PlayInvincibilitySound() {
            if (OnPlayInvincibilitySound != null) {
                OnPlayInvincibilitySound();
            }
        }

        private void PlayAttackSound() {
            if (OnPlayAttackSound != null) {
                OnPlayAttackSound();
            }
        }

        private void PlayJumpSound() {
            if (OnPlayJumpSound != null) {
                OnPlayJumpSound();
            }
        }

        private void PlayDeathSound() {
            if (OnPlayDeathSound != null) {
                OnPlayDeathSound();
            }
        }

        /// <summary>
        /// Toggling off then on fires the object's enable again, so playback that starts on enable
        /// restarts even when the effect was already active.
        /// </summary>
        private void ShowWaterSplashEffect() {
            if (waterSplashEffect && isControllable) {
                if (waterSplashEffect.activeSelf) {
                    waterSplashEffect.SetActive(false);
                }
                waterSplashEffect.SetActive(true);
            }
        }

        /// <summary>
        /// The trail shows only when requested, on water and allowed by the model. Passing true on
        /// land still hides it.
        /// </summary>
        private void ShowWaterTrailEffect(bool show) {
            if (waterTrailEffect && isControllable) {
                waterTrailEffect.SetActive(show && isOnWater && canShowWaterTrail);
            }
        }

        /// <summary>
        /// Applies the same water-trail rule to every turbo trail.
        /// </summary>
        private void ShowTurboWaterTrailEffect(bool show) {
            if (turboWaterTrailEffect.Length > 0 && isControllable) {
                for (int i = 0; i < turboWaterTrailEffect.Length; i++) {
                    turboWaterTrailEffect[i].gameObject.SetActive(show && isOnWater && canShowWaterTrail);
                }
            }
        }

        /// <summary>
        /// A game-start play puts the effect at local z 0; otherwise it goes back to the z captured
        /// in Init.
        /// </summary>
        private void ShowWaterSpellEffect(bool playingAtGameStart) {
            if (waterSpellEffect) {
                if (waterSpellEffect.activeSelf) {
                    waterSpellEffect.SetActive(false);
                }

                if (playingAtGameStart) {
                    waterSpellEffect.transform.localPosition = new Vector3(waterSpellEffect.transform.localPosition.x, waterSpellEffect.transform.localPosition.y, 0f);
                } else {
                    waterSpellEffect.transform.localPosition = new Vector3(waterSpellEffect.transform.localPosition.x, waterSpellEffect.transform.localPosition.y, waterSpellZPos);
                }
                waterSpellEffect.SetActive(true);
            }
        }

        private void ShowAttackEffect() {
            if (attackEffect) {
                if (attackEffect.activeSelf) {
                    attackEffect.SetActive(false);
                }
                attackEffect.SetActive(true);
            }
        }

        /// <summary>
        /// The four step triggers relay animator step events only for models with per-step footstep
        /// sounds, passing whether the step is on water.
        /// </summary>
        private void OnWalkStepTrigger() {
            if (OnWalkStep != null && canPlayFootStepSound) {
                OnWalkStep(isOnWater);
            }
        }

        private void OnRunStepTrigger() {
            if (OnRunStep != null && canPlayFootStepSound) {
                OnRunStep(isOnWater);
            }
        }

        private void OnWalkBeforeStepTrigger() {
            if (OnWalkBeforeStep != null && canPlayFootStepSound) {
                OnWalkBeforeStep(isOnWater);
            }
        }

        private void OnRunBeforeStepTrigger() {
            if (OnRunBeforeStep != null && canPlayFootStepSound) {
                OnRunBeforeStep(isOnWater);
            }
        }

        /// <summary>
        /// Spawns a copy under the given parent with the prefab's local position and rotation but
        /// zero scale, sets its audio volume and leaves it inactive. A null prefab gives null,
        /// which ShowIdleEffect and ShowAttackEffect both check for.
        /// </summary>
        private GameObject InitEffect(GameObject effectPrefab, Transform effectsParentTransform, float sfxVolume) {
            if (effectPrefab != null) {
                GameObject effect = Instantiate(effectPrefab);
                effect.transform.SetParent(effectsParentTransform);
                effect.transform.localPosition = effectPrefab.transform.localPosition;
                effect.transform.localEulerAngles = effectPrefab.transform.localEulerAngles;
                effect.transform.localScale = Vector3.zero;
                if (effect.GetComponent<AudioSource>()) {
                    effect.GetComponent<AudioSource>().volume = sfxVolume;
                }
                effect.gameObject.SetActive(false);
                return effect;
            }
            return null;
        }

        /// <summary>
        /// Fires the animator's Start trigger and goes idle before subscribing to the step events.
        /// The model flags and heights copied below decide which Set*Pos calls take effect. It also
        /// scales every child SphereCollider's transform by scaleMult, so 1.5 gives (1.5, 1.5,
        /// 1.5).
        /// </summary>
        public void InitModelItems(PlayerModelDetails modelDetails) {
            myModel = modelDetails.model;
            myAnimator = modelDetails.model.GetComponent<Animator>();
            myAnimator.SetTrigger(startAnimKey);
            BecomeIdle();
            animatorEvents = myAnimator.gameObject.GetComponent<AnimatorEvents>();
            animatorEvents.OnWalkStep += OnWalkStepTrigger;
            animatorEvents.OnRunStep += OnRunStepTrigger;
            animatorEvents.OnWalkBeforeStep += OnWalkBeforeStepTrigger;
            animatorEvents.OnRunBeforeStep += OnRunBeforeStepTrigger;

            canSwim = modelDetails.canSwim;
            canFly = modelDetails.canFly;
            canChangeModelPos = modelDetails.canChangeModelPos;
            canFlyOnWalk = modelDetails.canFlyOnWalk;
            swimmingYPos = modelDetails.modelSwimYPos;
            groundedModelYPos = modelDetails.modelNormalYPos;
            flyingModelYPos = modelDetails.modelFlyingYPos;
            attackModelYPos = modelDetails.modelAttackYPos;
            targetModelHighFlyYPos = modelDetails.modelHighFlyingYPos;
            canHighFly = modelDetails.canHighFly;
            myRenderers = modelDetails.myRenderers;
            throwTransform = modelDetails.throwTransform;
            myModel.transform.localEulerAngles = Vector3.zero;
            weapon = modelDetails.weapon;
            canPlayFootStepSound = modelDetails.playFootStepSound;
            canChangeTransformOnDeath = modelDetails.changeTransformOnDeath;
            modelDeathLocalPos = modelDetails.deathLocalPos;
            modelDeathLocalAngles = modelDetails.deathLocalAngles;

            SphereCollider[] sphereColliders = GetComponentsInChildren<SphereCollider>();
            for (int i = 0; i < sphereColliders.Length; i++) {
                sphereColliders[i].transform.localScale = Vector3.one * modelDetails.scaleMult;
            }
        }

        /// <summary>
        /// Caches components, loads the model, then reads the action settings. attackRadius is
        /// scaled by the model's scaleMult, so 2 × 1.5 gives 3. Volume is applied to each effect's
        /// AudioSource as it is found and stored last for later spawns.
        /// </summary>
        public void Init(LayerMask terrainLayer, LayerMask enemyLayer, float sfxVolume, bool isControllable, bool showWeapon) {
            myTransform = transform;
            myRigidbody = GetComponent<Rigidbody>();
            myCollider = GetComponent<CapsuleCollider>();

            // Model items
            PlayerModelDetails modelDetails = GetComponentInChildren<PlayerModelDetails>();
            InitModelItems(modelDetails);

            // Action items
            PlayerActionDetails actionDetails = GetComponentInChildren<PlayerActionDetails>();
            attackRadius = actionDetails.attackRadius * modelDetails.scaleMult;
            fireBallPrefab = actionDetails.fireBallPrefab;
            iceBallPrefab = actionDetails.iceBallPrefab;
            electricityPrefab = actionDetails.electricityPrefab;
            invincibleMat = actionDetails.invincibleMat;
            invincibleTime = actionDetails.invincibleTime;
            mushroomPrefab = actionDetails.mushroomPrefab;
            waterSpellEffect = actionDetails.waterSpellEffect;
            waterSplashEffect = actionDetails.waterSplashEffect;
            waterTrailEffect = actionDetails.waterTrailEffect;
            turboWaterTrailEffect = actionDetails.turboWaterTrailEffect;
            this.isControllable = isControllable;
            this.terrainLayer = terrainLayer;
            this.enemyLayer = enemyLayer;
            smokeEffect = actionDetails.smokeEffect;

            // Repeats the height choice now that the model flags are set; the BecomeIdle inside
            // InitModelItems ran before they were copied.
            SetGroundedPos(false);
            weapon.SetActive(showWeapon);

            if (waterSpellEffect) {
                if (waterSpellEffect.GetComponent<AudioSource>()) {
                    waterSpellEffect.GetComponent<AudioSource>().volume = sfxVolume;
                }
                // Stores the authored z so ShowWaterSpellEffect can restore it after a game-start
                // play at z 0.
                waterSpellZPos = waterSpellEffect.transform.localPosition.z;
            }

            if (waterSplashEffect && waterSplashEffect.GetComponent<AudioSource>()) {
                waterSplashEffect.GetComponent<AudioSource>().volume = sfxVolume;
            }

            if (waterTrailEffect) {
                waterTrailEffect.transform.localPosition = new Vector3(waterTrailEffect.transform.localPosition.x, modelDetails.waterTrailEffectYPos, waterTrailEffect.transform.localPosition.z);
                TrailRenderer rend = waterTrailEffect.GetComponent<TrailRenderer>();
                // Trail lifetime grows with model scale, so 0.5 s × 2 gives 1 s.
                rend.time *= modelDetails.scaleMult;
            }

            if (turboWaterTrailEffect != null && turboWaterTrailEffect.Length > 0) {
                float xPos = modelDetails.turboWaterXPos;
                for (int i = 0; i < turboWaterTrailEffect.Length; i++) {
                    GameObject trailEffect = turboWaterTrailEffect[i].gameObject;
                    trailEffect.transform.localPosition = new Vector3(xPos, modelDetails.waterTrailEffectYPos, modelDetails.turboWaterZPos);
                    TrailRenderer rend = trailEffect.GetComponent<TrailRenderer>();
                    rend.time *= modelDetails.scaleMult;
                    // Flipping the sign alternates trails left and right, so three trails get x of
                    // 0.4, -0.4 and 0.4.
                    xPos *= -1;
                }
            }

            idleEffect = InitEffect(modelDetails.idleEffectPrefab, modelDetails.idleEffectParentTransform, sfxVolume);
            attackEffect = InitEffect(modelDetails.attackEffectPrefab, modelDetails.attackEffectParentTransform, sfxVolume);
            canShowWaterTrail = modelDetails.canShowWaterTrail;

            // Optional component. When present it gets the volume and starts with its effects
            // reset, and Die and ApplyDamage use it.
            if (GetComponent<ActionEffectHandler>()) {
                effectsHandler = GetComponent<ActionEffectHandler>();
                effectsHandler.Init(modelDetails.actionEffectsParentTransform, sfxVolume);
                effectsHandler.ResetEffects();
            }

            this.sfxVolume = sfxVolume;
        }

        /// <summary>
        /// Ignored during attack, jump or death, and for non-controllable characters. After the
        /// fast-run doubling, a zero vector idles, a y in (0,4) walks, and everything else runs,
        /// including y of 4 or more, negative y and pure turning. For example, (0,3) walks, but
        /// with fast run it becomes (0,6) and runs.
        /// </summary>
        public void Move(Vector2 moveVec) {
            if (myState != PlayerState.kAttack && myState != PlayerState.kDie && myState != PlayerState.kJump && isControllable) {
                movingVec = moveVec;
                float multiplier = isFastRun ? 2 : 1;
                movingVec.y *= multiplier;
                // The flag marks drinking, as its eating state drops to idle in Update.
                if (isDrinking) {
                    SetDrink(false);
                    EndDrink();
                } else if (myState == PlayerState.kEating) {
                    EndEat();
                }
                if (movingVec == Vector2.zero) {
                    BecomeIdle();
                } else if (movingVec.y < 4f && movingVec.y > 0f) {
                    Walk();
                } else {
                    Run();
                }
            }
        }

        /// <summary>
        /// Returns true when the stored move vector counts as moving, meaning it lies outside the
        /// [0,1) box Update treats as idle. So (0, 0.5) gives false and (0, 2) gives true.
        /// </summary>
        public bool SetFastRun(bool isRunningFast) {
            isFastRun = isRunningFast;
            ShowTurboWaterTrailEffect(isFastRun);
            return !(movingVec.y < 1f && movingVec.x < 1f && movingVec.y >= 0f && movingVec.x >= 0f || movingVec == Vector2.zero);
        }

        /// <summary>
        /// Only stores the flag. The result tells the caller whether the character is idle right
        /// now.
        /// </summary>
        public bool SetDrink(bool canDrink) {
            isDrinking = canDrink;
            if (myState == PlayerState.kIdle) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Starts only from idle, stopping moving sounds as the eating animation begins.
        /// </summary>
        public void StartEat() {
            if (myState == PlayerState.kIdle) {
                myState = PlayerState.kEating;
                myAnimator.SetTrigger(eatAnimKey);
                if (OnPlayEatSound != null) {
                    OnPlayEatSound();
                }
                CheckToStopMovingSounds();
            }
        }

        /// <summary>
        /// Also accepts kIdle, because Update may already have set idle while eating was under way.
        /// </summary>
        public void EndEat() {
            if (myState == PlayerState.kEating || myState == PlayerState.kIdle) {
                BecomeIdle();
                if (OnStopEatSound != null) {
                    OnStopEatSound();
                }
            }
        }

        /// <summary>
        /// Uses the same state and animator trigger as eating; only the sound differs. The
        /// isDrinking flag set through SetDrink is what tells the two apart in Move.
        /// </summary>
        public void StartDrink() {
            if (myState == PlayerState.kIdle) {
                myState = PlayerState.kEating;
                myAnimator.SetTrigger(eatAnimKey);
                if (OnPlayDrinkSound != null) {
                    OnPlayDrinkSound();
                }
                CheckToStopMovingSounds();
            }
        }

        public void EndDrink() {
            if (myState == PlayerState.kEating || myState == PlayerState.kIdle) {
                BecomeIdle();
                if (OnStopDrinkSound != null) {
                    OnStopDrinkSound();
                }
            }
        }

        /// <summary>
        /// Hits are found at once with a sphere of attackRadius around the collider center, and the
        /// caller applies damage to the returned colliders. Clearing movingVec makes Update write
        /// zero speed floats next frame. The attack-end event returns the state to idle. A dead
        /// character gets an empty array.
        /// </summary>
        public Collider[] Attack() {
            if (myState != PlayerState.kDie) {
                myState = PlayerState.kAttack;
                CheckToStopMovingSounds();
                myAnimator.SetFloat(speedYAnimKey, 0f);
                myAnimator.SetFloat(speedXAnimKey, 0f);
                if (isSecondAttack) {
                    myAnimator.SetTrigger(attack2AnimKey);
                } else {
                    myAnimator.SetTrigger(attackAnimKey);
                }
                isSecondAttack = !isSecondAttack;
                SetAttackingPos();
                myRigidbody.velocity /= 2f;
                Collider[] hitColliders = Physics.OverlapSphere(myCollider.bounds.center, attackRadius, enemyLayer.value);
                PlayAttackSound();
                ShowAttackEffect();
                movingVec = Vector2.zero;
                animatorEvents.OnAttackComplete += OnAttackComplete;
                return hitColliders;
            }
            return new Collider[0];
        }

        /// <summary>
        /// Stops moving sounds even when no jump follows. A running jump needs Terrain or Water
        /// within the full capsule height below the center, while idle or walking jumps skip that
        /// check. The jump is a 200 upward impulse and ends in OnCollisionEnter.
        /// </summary>
        public void Jump() {
            if (myState != PlayerState.kDie) {
                bool hasGroundBelow = false;
                CheckToStopMovingSounds();
                if (Physics.Raycast(new Ray(myCollider.bounds.center, Vector3.down), out RaycastHit hit, myCollider.bounds.extents.y * 2f, terrainLayer)) {
                    if (hit.transform.CompareTag("Terrain") || hit.transform.CompareTag("Water")) {
                        hasGroundBelow = true;
                    }
                }
                if (myState == PlayerState.kIdle || myState == PlayerState.kWalk || (myState == PlayerState.kRun && hasGroundBelow)) {
                    movingVec = Vector2.zero;
                    myRigidbody.AddForce(Vector3.up * 200f, ForceMode.Impulse);
                    myAnimator.SetFloat(speedYAnimKey, 0f);
                    myAnimator.SetFloat(speedXAnimKey, 0f);
                    myAnimator.SetTrigger(jumpAnimKey);
                    PlayJumpSound();
                    ShowWaterTrailEffect(false);
                    myState = PlayerState.kJump;
                }
            }
        }

        /// <summary>
        /// Runs only once. It detaches the step events, freezes the body and disables its collider.
        /// When the effects handler has a death effect, it plays that at the model's parent and
        /// hides the animated model. It also stops a child Rider and disables a child named
        /// EnemyProvokeTrigger if present.
        /// </summary>
        public void Die() {
            if (myState != PlayerState.kDie) {
                myState = PlayerState.kDie;
                CheckToStopMovingSounds();
                RemoveAnimatorGenericEvents();
                myAnimator.SetFloat(speedYAnimKey, 0f);
                myAnimator.SetFloat(speedXAnimKey, 0f);
                myRigidbody.velocity = Vector3.zero;

                myAnimator.SetTrigger(deadAnimKey);
                myAnimator.SetBool(isDeadAnimKey, true);
                if (effectsHandler && effectsHandler.CanPlayDeathEffect()) {
                    effectsHandler.PlayDeathEffect(myAnimator.transform.parent);
                    myAnimator.gameObject.SetActive(false);
                }
                SetGroundedPos(false);
                PlayDeathSound();

                myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
                myCollider.enabled = false;
                if (GetComponentInChildren<Rider>()) {
                    GetComponentInChildren<Rider>().Stop();
                }
                if (transform.Find("EnemyProvokeTrigger")) {
                    transform.Find("EnemyProvokeTrigger").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Detaches the four step handlers. Die calls it, and OnDestroy repeats the same removals.
        /// </summary>
        public void RemoveAnimatorGenericEvents() {
            animatorEvents.OnWalkStep -= OnWalkStepTrigger;
            animatorEvents.OnRunStep -= OnRunStepTrigger;
            animatorEvents.OnWalkBeforeStep -= OnWalkBeforeStepTrigger;
            animatorEvents.OnRunBeforeStep -= OnRunBeforeStepTrigger;
        }

        /// <summary>
        /// Invincibility applies at once; every other magic type goes through the throw animation.
        /// </summary>
        public void ApplyMagic(MagicType magicType, float damageValue) {
            if (magicType == MagicType.kInvincibility) {
                ApplyInvincibility();
            } else {
                ApplyThrowingItem(magicType, damageValue);
            }
        }

        /// <summary>
        /// Only an idle or already-hit character shows a hit reaction, and a true isDead does
        /// nothing here. The damage effect plays only for non-controllable characters.
        /// </summary>
        public void ApplyDamage(bool isDead) {
            if (!isDead) {
                if (myState == PlayerState.kIdle || myState == PlayerState.kGetHit) {
                    myState = PlayerState.kGetHit;
                    myAnimator.SetTrigger(getHitAnimKey);
                    if(effectsHandler && !isControllable) {
                        effectsHandler.PlayTakeDamageEffect();
                    }
                    SetGroundedPos(false);
                }
            }
        }

        /// <summary>
        /// Keeps the first target; a new one is accepted only after StopLookAt clears it.
        /// </summary>
        public void LookAt(Transform lookingAtTransform) {
            if (this.lookingAtTransform == null) {
                this.lookingAtTransform = lookingAtTransform;
            }
        }

        public void StopLookAt() {
            if (lookingAtTransform != null) {
                lookingAtTransform = null;
            }
        }

        /// <summary>
        /// For a living character, replays the water spell effect at its stored z.
        /// </summary>
        public void Port(Vector3 pos) {
            if (myState != PlayerState.kDie) {
                ShowWaterSpellEffect(false);
            }
        }

        public void ShowIdleEffect() {
            if (idleEffect) {
                idleEffect.gameObject.SetActive(true);
            }
        }

        public bool IsInvincible {
            get {
                return isInvincible;
            }
        }

        /// <summary>
        /// Reads 0 while no animator has been set.
        /// </summary>
        public float AnimSpeedX {
            get {
                if (myAnimator) {
                    return myAnimator.GetFloat(speedXAnimKey);
                } else {
                    return 0f;
                }
            }
            set {
                myAnimator.SetFloat(speedXAnimKey, value);
            }
        }

        public float AnimSpeedY {
            get {
                if (myAnimator) {
                    return myAnimator.GetFloat(speedYAnimKey);
                } else {
                    return 0f;
                }
            }
            set {
                myAnimator.SetFloat(speedYAnimKey, value);
            }
        }

        public bool IsDead() {
            if (myState == PlayerState.kDie) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Exposes the height target, not the model's current height. Setting it makes Update ease
        /// the model there until the next Set*Pos call replaces it.
        /// </summary>
        public float ModelYPos {
            get {
                return targetModelYPos;
            }
            set {
                targetModelYPos = value;
            }
        }

        public void UnlockWeapon() {
            if (weapon) {
                weapon.SetActive(true);
            }
        }

        /// <summary>
        /// Same setup as a magic throw, but the throw event launches a mushroom instead of a spell.
        /// </summary>
        public void LaunchMushroom() {
            if (myState != PlayerState.kDie) {
                myState = PlayerState.kAttack;
                CheckToStopMovingSounds();
                movingVec = Vector2.zero;
                myAnimator.SetFloat(speedYAnimKey, 0f);
                myAnimator.SetFloat(speedXAnimKey, 0f);
                myAnimator.SetTrigger(attackAnimKey);
                SetAttackingPos();
                myRigidbody.velocity /= 2f;
                animatorEvents.OnThrow += OnLaunchMushroom;
            }
        }

        /// <summary>
        /// Starts only while running or attacking. The target height is computed only when not
        /// already in air, so restarting before landing reuses the previous highFlyingYPos.
        /// Freezing Y leaves the body's height to Update's easing.
        /// </summary>
        public void StartHighFly() {
            if (canHighFly && !isHighFlying) {
                if (myState == PlayerState.kRun || myState == PlayerState.kAttack) {
                    if (!isInAir) {
                        highFlyingYPos = myTransform.localPosition.y + targetModelHighFlyYPos;
                    }
                    CheckToStopMovingSounds();
                    myRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                    isHighFlying = true;
                    isInAir = true;
                }
            }
        }

        /// <summary>
        /// Releases Y and keeps rotation frozen. isInAir stays true, so FixedUpdate's upward force
        /// acts until landing.
        /// </summary>
        public void EndHighFly() {
            if (canHighFly && isHighFlying) {
                myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                isHighFlying = false;
            }
        }

        /// <summary>
        /// Activates only when inactive, so a smoke effect that is already active is not restarted.
        /// </summary>
        public void ShowSmokeEffect() {
            if (smokeEffect && !smokeEffect.activeSelf) {
                smokeEffect.SetActive(true);
            }
        }

        public void HideSmokeEffect() {
            if (smokeEffect) {
                smokeEffect.SetActive(false);
            }
        }
    }
}
