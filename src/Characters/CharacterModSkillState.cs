/*
 * Base skill state that, on entry, caches the character's handler components, hand bones and aim
 * animator, then gives derived skill states shared helpers. These cover camera changes sent to the
 * camera handler at skill priority, charge that builds over time while draining ki, animation
 * timing scaled by attack speed, gravity counters, and a copy of the main state's movement, sprint
 * and jump handling. They also cover teleporting, chasing a tracked target and collider-based
 * damage. Every getter reads a field filled in OnEnter, so derived states must call base.OnEnter
 * before using them. OnExit resets the camera position so skill overrides end with the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2;
using RoR2.Navigation;
using UnityEngine;
using UnityEngine.Networking;
using Xft;

namespace NS_ZenbeVex
{
	/// <summary>
	/// Chances are, you'll want to inherit from this to add functionality for your character.
	/// </summary>
	public class CharacterModSkillState : BaseSkillState
	{
		/// <summary>
		/// Like the other getters below, this returns a field cached in OnEnter; it is null before
		/// OnEnter runs or when the body has no such child component.
		/// </summary>
		public TransformationHandler GetTransformationHandler() => m_transformationHandler;

		public KiHandler GetKiHandler() => m_kihandler;

		public BonusStatHandler GetBonusStatHandler() => m_bonusStatHandler;

		public NetworkComponent GetNetworkComponent() => m_networkComponent;

		public NetworkHandler GetNetworkHandler() => m_networkHandler;

		public FlightHandler GetFlightHandler() => m_flightHandler;

		public CameraHandler GetCameraHandler() => m_cameraHandler;

		public float GetChargeMult() => m_chargeMult;

		public CharacterModelSwapBase GetCharacterModelSwap() => m_characterModelSwap;

		public bool IsServerDoppelganger() => GetNetworkHandler().IsServerDoppelganger();

		public Transform GetRightHandBone() => m_handRightBone;

		public Transform GetLeftHandBone() => m_handLeftBone;

		/// <summary>
		/// Returns Vector3.zero when the bone is missing, which callers cannot tell apart from a
		/// bone that sits at the world origin.
		/// </summary>
		public Vector3 GetRightHandBonePosition() => GetRightHandBone() == null ? Vector3.zero : GetRightHandBone().transform.position;

		public Vector3 GetLeftHandBonePosition() => GetLeftHandBone() == null ? Vector3.zero : GetLeftHandBone().transform.position;

		protected bool HasValidHandBones() => GetRightHandBone() != null && GetLeftHandBone() != null;

		/// <summary>
		/// Midpoint of the two hands, e.g. right (2,1,0) and left (0,1,0) give (1,1,0); zero if
		/// either bone is missing.
		/// </summary>
		protected Vector3 GetCentreHandsPosition() => HasValidHandBones() ? (m_handRightBone.transform.position + m_handLeftBone.transform.position) / 2f : Vector3.zero;

		public Vector3 GetCalculatedOriginalCameraPosition(out bool isChanged) => GetCameraHandler().GetCalculatedBaseCameraPosition(out isChanged);

		public override void OnEnter()
		{
			base.OnEnter();
			// Handlers are looked up anywhere under the body object, while BonusStatHandler comes
			// from its own per-body lookup.
			m_networkComponent = gameObject.GetComponentInChildren<NetworkComponent>();
			m_networkHandler = gameObject.GetComponentInChildren<NetworkHandler>();
			m_characterModelSwap = gameObject.GetComponentInChildren<CharacterModelSwapBase>();
			m_transformationHandler = gameObject.GetComponentInChildren<TransformationHandler>();
			m_kihandler = gameObject.GetComponentInChildren<KiHandler>();
			m_bonusStatHandler = BonusStatHandler.GetForBody(characterBody);
			m_flightHandler = gameObject.GetComponentInChildren<FlightHandler>();
			m_cameraHandler = gameObject.GetComponentInChildren<CameraHandler>();
			m_thisInstance = GetComponent<NetworkIdentity>();
			// First network user whose master is this body's master, or null when no user controls
			// it.
			m_thisUser = (from x in NetworkUser.readOnlyInstancesList
						  where x.master != null && x.master == characterBody.master
						  select x).FirstOrDefault();
			// Bones can be null, which is why every hand helper above checks them before use.
			m_handRightBone = characterDirection.modelAnimator.GetBoneTransform(HumanBodyBones.RightHand);
			m_handLeftBone = characterDirection.modelAnimator.GetBoneTransform(HumanBodyBones.LeftHand);
			// The null result is cached in hasAimAnimator so the movement code can branch on a
			// bool each step.
			aimAnimator = characterDirection.modelAnimator.GetComponent<AimAnimator>();
			hasAimAnimator = aimAnimator != null;

			// Only the owning client adds the base camera override, since the camera is local to
			// that player.
			if (base.isAuthority)
			{
				GetCameraHandler().TryAddBaseCameraOverride();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			// Clears the skill-priority camera changes made with MultiplyCameraPosition or
			// AddCameraPositionOverride so they do not carry into the next state.
			ResetCameraPosition();
		}

		/// <summary>
		/// The motor's gravity parameters are read into a local, the anti-gravity count is raised,
		/// and the result is assigned back so the motor sees the new value. Each call should be
		/// matched by one RemoveGravityDisableCounter; the flag only produces a log on a mismatch
		/// and the count changes regardless.
		/// </summary>
		public void AddGravityDisableCounter()
		{
			if (m_alteredGravity)
				MainPlugin.DebugLog("AddGravityDisableCounter(); m_alteredGravity already true, is this correct?");

			CharacterGravityParameters newParams = characterMotor.gravityParameters;
			++newParams.channeledAntiGravityGranterCount;
			characterMotor.gravityParameters = newParams;
			m_alteredGravity = true;
		}

		public void RemoveGravityDisableCounter()
		{
			// The count is lowered even when the flag says nothing was added, so an unmatched call
			// still changes the motor's count.
			if (!m_alteredGravity)
				MainPlugin.DebugLog("RemoveGravityDisableCounter(); m_alteredGravity is false, this shouldnt of been called!");

			CharacterGravityParameters newParams = characterMotor.gravityParameters;
			--newParams.channeledAntiGravityGranterCount;
			characterMotor.gravityParameters = newParams;
			m_alteredGravity = false;
		}

		public void ResetCameraPosition()
		{
			GetCameraHandler().ResetCameraPosition();
		}

		/// <summary>
		/// Both camera helpers tag their change with the Skill priority so the camera handler can
		/// weigh it against other sources and OnExit can reset it.
		/// </summary>
		public void MultiplyCameraPosition(float value, string label = "")
		{
			GetCameraHandler().MultiplyCameraPosition(value, CameraHandler.ECameraPriority.Skill, label);
		}

		public void AddCameraPositionOverride(Vector3 newPos, string label = "")
		{
			GetCameraHandler().AddCameraPositionOverride(newPos, CameraHandler.ECameraPriority.Skill, label);
		}

		public Vector3 GetCameraPosition() => GetCameraHandler().GetCameraPosition();

		protected bool IsCurrentAnimationStateRunning(string stateName, int layerIdx = 0) => characterDirection.modelAnimator.GetCurrentAnimatorStateInfo(layerIdx).IsName(stateName);

		/// <summary>
		/// Returns AnimatorTransitionInfo.anyState for the layer, which is true only while a
		/// transition leaving the Any State node is playing.
		/// </summary>
		protected bool IsCurrentlyTransitioningState(int layerIdx = 0) => characterDirection.modelAnimator.GetAnimatorTransitionInfo(layerIdx).anyState;

		/// <summary>
		/// The vertical part is dropped without renormalising, so aiming up or down shortens the
		/// vector, e.g. (0,0.6,0.8) becomes (0,0,0.8).
		/// </summary>
		protected Vector3 GetAimRayDirectionXZ() { var d = GetAimRay().direction; d.y = 0f; return d; }

		protected Vector3 GetAimRayDirection() => GetAimRay().direction;

		/// <summary>
		/// Adds charge only once fixedAge reaches minimumTime, scaled by the transformation
		/// multiplier and frame time; e.g. chargeMult 1, multiplier 2, deltaTime 0.02 adds 0.04.
		/// Returns whether anything was added.
		/// </summary>
		private bool InternalUpdateChargeMult(float minimumTime, float chargeMult = 1f)
		{
			if (fixedAge >= minimumTime && chargeMult != 0f)
			{
				m_chargeMult += chargeMult * GetTransformationHandler().GetChargeMultModBasedOnCurrentTransformations() * Time.deltaTime;
				return true;
			}
			return false;
		}

		protected void UpdateChargeMult(float minimumTime, float kiDrain, float chargeMult = 1f)
		{
			// Charging is allowed while ki is positive or when the skill has no drain. Ki is taken
			// only on frames where charge actually grew, e.g. kiDrain 10 at deltaTime 0.02 removes
			// 0.2.
			if (GetKiHandler().GetCurrentKi() > 0 || kiDrain == 0f)
			{
				if (InternalUpdateChargeMult(minimumTime, chargeMult))
				{
					if (kiDrain != 0f)
						GetKiHandler().AddCurrentKi(-kiDrain * Time.deltaTime);
				}
			}
		}

		/// <summary>
		/// Overrides the accumulated charge, which starts at 1.
		/// </summary>
		public void SetChargeMult(float newValue) => m_chargeMult = newValue;

		protected void AddCameraRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax)
		{
			GetCameraHandler().AddCameraRecoil(verticalMin, verticalMax, horizontalMin, horizontalMax);
		}

		public void PlaySkillAnimation(string animName, float transitionTime = 0f, int layerIdx = 0, bool networked = true, bool checkAuthority = true)
		{
			// Only play animations on the owner.
			if (checkAuthority && isAuthority || !checkAuthority)
			{
				if (!characterBody.healthComponent.alive && animName != "Death")
					return;

				if (networked)
				{
					if (isAuthority)
						GetComponent<NetworkHandler>().PlayAnimationNetworked(characterDirection, animName, transitionTime, layerIdx, false);
				}
				else MainPlugin.AnimatorPlayAnimation(characterDirection.modelAnimator, animName, transitionTime, layerIdx);
			}
		}

		/// <summary>
		/// Multiplies the attack-speed scale in GetAnimationTime before the cap is applied.
		/// </summary>
		protected float m_animationSpeedMulti = 1f;

		/// <summary>
		/// Upper bound on that scale; with the default of 1, attack speed can never shorten an
		/// animation unless a derived state raises it.
		/// </summary>
		protected float m_skillAttackSpeedCap = 1f;

		protected float GetAnimationTime(string clipName)
		{
			// Only half of the bonus attack speed counts, e.g. attackSpeed 1.8 gives 0.8 * 0.5 + 1
			// = 1.4; with a cap of 2 a 2.1 s clip then lasts 2.1 / 1.4 = 1.5 s.
			float divisorScale = (characterBody.attackSpeed - 1f) * 0.5f + 1f;

			divisorScale = Mathf.Min(divisorScale * m_animationSpeedMulti, m_skillAttackSpeedCap);

			// Set speedscale for animator before doing calcs
			characterDirection.modelAnimator.SetFloat("speedScale", divisorScale);

			// Clip names are compared case-insensitively and the first match is used; a missing
			// clip logs an error and yields 1 second.
			var selectedAnimClips = from x in characterDirection.modelAnimator.runtimeAnimatorController.animationClips
									where x.name.ToLower().Equals(clipName.ToLower())
									select x;

			if (selectedAnimClips.Count() == 0)
			{
				MainPlugin.DebugError("CharacterModSkillState::GetAnimationTime(); the following animation name is not present = " + clipName.ToLower() + " | Model Animator = " + characterDirection.modelAnimator.name);
				return 1f;
			}

			return selectedAnimClips.First().length / divisorScale;
		}

		private float m_chargeMult = 1f;

		protected void TeleportToGround_Hack()
		{
			// Only airborne bodies are moved. A temporary spawn card places the helper prefab at
			// the ground node nearest the body for its hull size. The body is teleported onto it,
			// and then the helper object and the card are both destroyed. If no node is found, the
			// body stays put and only the card is cleaned up.
			if (characterMotor.isGrounded)
				return;

			// Go through this weird rigmarole in order to dig downwards to get the ground.
			SpawnCard helperCard = ScriptableObject.CreateInstance<SpawnCard>();

			// Assign properties to make our little pseudo-object.
			helperCard.hullSize = characterBody.hullClassification;
			helperCard.nodeGraphType = MapNodeGroup.GraphType.Ground;
			helperCard.prefab = LegacyResourcesAPI.Load<GameObject>("SpawnCards/HelperPrefab");

			GameObject helperObject = DirectorCore.instance.TrySpawnObject(new DirectorSpawnRequest(helperCard, new DirectorPlacementRule
			{
				placementMode = DirectorPlacementRule.PlacementMode.NearestNode,
				position = characterBody.transform.position
			}, RoR2Application.rng));

			if (helperObject)
			{
				TeleportHelper.TeleportBody(characterBody, helperObject.transform.position);
				GameObject teleportEffectPrefab = Run.instance.GetTeleportEffectPrefab(characterBody.gameObject);
				if (teleportEffectPrefab)
				{
					EffectManager.SimpleEffect(teleportEffectPrefab, helperObject.transform.position, Quaternion.identity, true);
				}
				Destroy(helperObject);
			}

			Destroy(helperCard);
		}

		protected void ProcessMainStateMovement(bool allowJump = true)
		{
			// Inputs must be gathered first because the movement step reads the move, aim, jump
			// and sprint fields they fill.
			MainStateGatherInputs();
			MainStateHandleMovements(allowJump);
		}

		protected void ResetMainStateMovement()
		{
			characterMotor.moveDirection = Vector3.zero;
			characterDirection.moveVector = Vector3.zero;
		}

		private void MainStateGatherInputs()
		{
			if (inputBank != null)
			{
				moveVector = inputBank.moveVector;
				aimDirection = inputBank.aimDirection;
				jumpInputReceived = inputBank.jump.justPressed;
				// Sprint is latched with OR so a press is not lost before MainStateHandleMovements
				// consumes and clears it.
				sprintInputReceived = sprintInputReceived || inputBank.sprint.down;
			}
		}

		private void MainStateHandleMovements(bool allowJump = true)
		{
			if (characterMotor != null)
			{
				characterMotor.moveDirection = this.moveVector;
			}
			if (this.railMotor != null)
			{
				this.railMotor.inputMoveVector = this.moveVector;
			}
			if (this.railMotor == null && this.characterDirection != null && this.characterBody != null)
			{
				// With smart aim the body faces its movement (or its current forward when idle)
				// until the aim strays beyond the larger of the pitch and yaw limits plus their
				// give-up ranges. For example, pitch 60+10 and yaw 90+10 give 100°, so past 100°
				// it turns to face the aim.
				if (this.hasAimAnimator && this.aimAnimator.aimType == AimAnimator.AimType.Smart)
				{
					Vector3 desiredDirection = (this.moveVector == Vector3.zero) ? this.characterDirection.forward : this.moveVector;
					float aimAngle = Vector3.Angle(this.aimDirection, desiredDirection);
					float maxAimAngle = Mathf.Max(this.aimAnimator.pitchRangeMax + this.aimAnimator.pitchGiveupRange, this.aimAnimator.yawRangeMax + this.aimAnimator.yawGiveupRange);
					this.characterDirection.moveVector = ((this.characterBody && this.characterBody.shouldAim && aimAngle > maxAimAngle) ? this.aimDirection : desiredDirection);
				}
				else
				{
					this.characterDirection.moveVector = (this.characterBody && this.characterBody.shouldAim) ? this.aimDirection : this.moveVector;
				}
			}
			// Jump and sprint state are only decided on the authority, whose motor drives the
			// body.
			if (base.isAuthority)
			{
				MainStateProcessJump();

				if (characterBody)
				{
					bool isSprinting = sprintInputReceived;
					// Sprinting needs more than half a full move input, so a stick tilted to 0.4
					// stops the sprint.
					if (this.moveVector.magnitude <= 0.5f)
					{
						isSprinting = false;
					}
					characterBody.isSprinting = isSprinting;
					sprintInputReceived = false;
				}
			}
		}

		private void MainStateProcessJump()
		{
			if (characterMotor != null)
			{
				bool isFeatherJump = false;
				bool isBoostJump = false;
				// Jumps at or past baseJumpCount are feather jumps with 1.5x horizontal and
				// vertical boost. A sprinting ground-count jump with JumpBoost items gets
				// horizontal bonus (sqrt(10n/a) + s/a) / (s/a). For example, n=1, a=20 and
				// moveSpeed s=10 give (0.707 + 0.5) / 0.5 ≈ 2.41.
				if (this.jumpInputReceived && this.characterBody && this.characterMotor.jumpCount < this.characterBody.maxJumpCount)
				{
					int itemCount = this.characterBody.inventory.GetItemCount(RoR2Content.Items.JumpBoost);
					float horizontalBonus = 1f;
					float verticalBonus = 1f;
					if (this.characterMotor.jumpCount >= this.characterBody.baseJumpCount)
					{
						isFeatherJump = true;
						horizontalBonus = 1.5f;
						verticalBonus = 1.5f;
					}
					else if (itemCount > 0f && this.characterBody.isSprinting)
					{
						float airAcceleration = this.characterBody.acceleration * this.characterMotor.airControl;
						if (this.characterBody.moveSpeed > 0f && airAcceleration > 0f)
						{
							isBoostJump = true;
							float boostTime = Mathf.Sqrt(10f * itemCount / airAcceleration);
							float accelerationTime = this.characterBody.moveSpeed / airAcceleration;
							horizontalBonus = (boostTime + accelerationTime) / accelerationTime;
						}
					}
					GenericCharacterMain.ApplyJumpVelocity(this.characterMotor, this.characterBody, horizontalBonus, verticalBonus, false);
					Animator modelAnimator = this.characterDirection.modelAnimator;
					if (modelAnimator != null)
					{
						int layerIndex = modelAnimator.GetLayerIndex("Body");
						if (layerIndex >= 0)
						{
							// The first jump, or any jump of a single-jump body, uses Jump; later
							// jumps use BonusJump.
							if (this.characterMotor.jumpCount == 0 || this.characterBody.baseJumpCount == 1)
							{
								modelAnimator.CrossFade("Jump", 0.1f, layerIndex);
							}
							else
							{
								modelAnimator.CrossFade("BonusJump", 0.1f, layerIndex);
							}
						}
					}
					if (isFeatherJump)
					{
						EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/FeatherEffect"), new EffectData
						{
							origin = this.characterBody.footPosition
						}, true);
					}
					else if (this.characterMotor.jumpCount > 0)
					{
						EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/ImpactEffects/CharacterLandImpact"), new EffectData
						{
							origin = this.characterBody.footPosition,
							scale = this.characterBody.radius
						}, true);
					}
					if (isBoostJump)
					{
						EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/BoostJumpEffect"), new EffectData
						{
							origin = this.characterBody.footPosition,
							rotation = Util.QuaternionSafeLookRotation(this.characterMotor.velocity)
						}, true);
					}
					// The count rises last, so every check above sees the count from before this
					// jump.
					this.characterMotor.jumpCount++;
				}
			}
		}

		private void MainStateApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault = false)
		{
			Vector3 direction = characterMotor.moveDirection;
			if (vault)
			{
				characterMotor.velocity = direction;
			}
			else
			{
				direction.y = 0f;
				direction.Normalize();
				characterMotor.velocity = direction * characterBody.moveSpeed * horizontalBonus;
				characterMotor.velocity.y = characterBody.jumpPower * verticalBonus;
			}
			characterMotor.Motor.ForceUnground(0.1f);
		}

		protected void DoTeleport(Vector3 aimDirection, Vector3 targetLocation, float teleportDistance)
		{
			// The body is hidden by a counter that the caller must remove later, as
			// TryMoveTowardsTarget does. With teleportDistance <= 0 the root motion is the exact
			// offset to targetLocation and aimDirection is ignored; otherwise it moves
			// aimDirection * teleportDistance, e.g. a unit direction and 20 move 20 units.
			GetNetworkHandler().PlaySoundNetworked(characterBody.gameObject, BaseSounds.transmission, 100, false);

			if (m_characterModelSwap != null)
			{
				m_characterModelSwap.AddHideBodyCounter();
			}

			if (characterMotor)
			{
				if (teleportDistance <= 0)
				{
					characterMotor.rootMotion += (targetLocation - transform.position);
				}
				else
					characterMotor.rootMotion += aimDirection * teleportDistance;
			}
		}

		protected bool HasSkill(string skillNameToFind)
		{
			// Checks every GenericSkill on the activating slot's object for an exact,
			// case-sensitive skill name match.
			var genericSkills = activatorSkillSlot.GetComponents<GenericSkill>();
			foreach (var genericSkill in genericSkills)
			{
				if (genericSkill.skillDef.skillName == skillNameToFind)
					return true;
			}
			return false;
		}

		protected void TryMoveTowardsTarget(TargetTracker targetTracker, float groundedVelocity = 28f, float airVelocity = 14f, float targetVelocityMult = 10f, bool allowTeleport = true, float moveMultWhenClose = 0.33f)
		{
			// Get the direction.
			Vector3 velocity = GetAimRayDirection() * ((characterMotor.isGrounded) ? groundedVelocity : airVelocity);

			// Lock-on doesnt move with us btw
			if (targetTracker != null)
			{
				GameObject trackingTarget = targetTracker.GetTrackingTargetAsGO();
				if (trackingTarget != null)
				{
					// Aims one unit below the target's position and uses targetVelocityMult as
					// speed.
					Vector3 dir = (trackingTarget.transform.position - new Vector3(0f, 1f, 0f) - transform.position).normalized;
					velocity = dir * targetVelocityMult;
					// The fourth root of the target's volume sets how close counts as near, e.g.
					// volume 16 gives 2; the near threshold is never below 5.
					float minMoveRange = Mathf.Pow(targetTracker.GetTrackingTarget().volume, 0.25f);

					if (Vector3.Distance(trackingTarget.transform.position, transform.position) > Mathf.Max(5f, minMoveRange))
					{
						// A far target is reached by teleport, stopping minMoveRange short of it,
						// only when allowed and the KAIOKEN transformation is not in base form;
						// otherwise speed is multiplied by 2.6, e.g. 10 becomes 26.
						if (allowTeleport && GetTransformationHandler() != null && GetTransformationHandler().GetCurrentTransformationState(ETransformationType.KAIOKEN).IsBaseForm() == false)
						{
							DoTeleport(Vector3.zero, trackingTarget.transform.position - (dir.normalized * minMoveRange), 0f);
							// Unhides the body 0.1 s after the teleport hid it.
							m_characterModelSwap.Invoke("RemoveHideBodyCounter", 0.1f);
						}
						else
						{
							velocity *= 2.6f;
						}
					}
					else
					{
						// Close enough, move abit slower.
						velocity *= moveMultWhenClose;
					}

					characterDirection.moveVector = dir;
				}
			}

			characterMotor.velocity = velocity;
		}

		protected bool ColliderDamage(Collider[] colliders, float damageMulti, float coeff, float extraDamageStat = 0f, DamageType damageType = DamageType.Generic, Vector3 force = new Vector3(), GameObject hitFXPrefab = null, List<HurtBoxGroup> alreadyDamagedGroups = null)
		{
			// Only colliders carrying a HurtBox are considered; the body's own health component
			// and groups already hit are skipped.
			IEnumerable<Collider> hurtBoxColliders = from x in colliders
										  where x.GetComponent<HurtBox>() != null
										  select x;
			// A list passed in is filled as targets are hit, so sharing it across calls makes a
			// multi-step attack hit each group once.
			List<HurtBoxGroup> damagedGroups = (alreadyDamagedGroups != null) ? alreadyDamagedGroups : new List<HurtBoxGroup>();
			GameObject hitFX = (hitFXPrefab != null) ? hitFXPrefab : BaseAssets.HitFX;
			bool result = false;
			foreach (Collider collider in hurtBoxColliders)
			{
				HurtBox hurtBox = collider.GetComponentInChildren<HurtBox>();
				if (!(hurtBox == null) && !(hurtBox.healthComponent == healthComponent) && damagedGroups.Where((HurtBoxGroup x) => x == hurtBox.hurtBoxGroup).Count<HurtBoxGroup>() <= 0)
				{
					// Same-team targets are hit only when friendly fire is on.
					bool validHurtbox = hurtBox.teamIndex != teamComponent.teamIndex || FriendlyFireManager.friendlyFireMode > FriendlyFireManager.FriendlyFireMode.Off;

					if (validHurtbox)
					{
						damagedGroups.Add(hurtBox.hurtBoxGroup);
						DamageInfo damageInfo = new DamageInfo();
						// Damage is (damageStat + extra) * damageMulti, e.g. (12 + 3) * 2 = 30;
						// crit is rolled separately for each target.
						damageInfo.damage = this.damageStat + extraDamageStat;
						damageInfo.damage *= damageMulti;
						damageInfo.attacker = base.gameObject;
						damageInfo.procCoefficient = coeff;
						damageInfo.position = hurtBox.transform.position;
						damageInfo.crit = RollCrit();
						damageInfo.damageType = damageType;
						damageInfo.force = force;

						GetNetworkHandler().ApplyDamageNetworked(damageInfo, hurtBox.healthComponent.gameObject);

						// Hit effects appear at the point on the hurtbox's collider closest to
						// this body.
						Vector3 closesPoint = hurtBox.collider.ClosestPoint(base.transform.position);
						MainPlugin.SpawnFX(hitFX, closesPoint, Quaternion.identity, 1f);
						result = true;
					}
				}
			}
			// True when at least one target was damaged.
			return result;
		}

		/// <summary>
		/// The fakeActor layer removes ordinary collision and the default layer restores it; the
		/// motor must rebuild its collidable layers to notice the change.
		/// </summary>
		protected void SetCharacterCollisionEnabled(bool enabled)
		{
			// Start collision engine apparantly.
			if (enabled)
				gameObject.layer = LayerIndex.defaultLayer.intVal;
			else
				gameObject.layer = LayerIndex.fakeActor.intVal;

			characterMotor.Motor.RebuildCollidableLayers();
		}

		/// <summary>
		/// Sets an absolute scale rather than multiplying, so calling twice with 2 leaves
		/// everything at 2. Particle transforms, Xffect components and effect layers all get the
		/// same value.
		/// </summary>
		public static void ScaleFx(GameObject fxGO, float scaleValue)
		{
			ParticleSystem[] particleSystems = fxGO.GetComponentsInChildren<ParticleSystem>();
			foreach (var particleSystem in particleSystems)
			{
				if (particleSystem != null)
					particleSystem.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
			}

			XffectComponent[] xffectComponents = fxGO.GetComponentsInChildren<XffectComponent>();
			foreach (var xffect in xffectComponents)
			{
				if (xffect != null)
					xffect.Scale = scaleValue;
			}

			EffectLayer[] effectLayers = fxGO.GetComponentsInChildren<EffectLayer>();
			foreach (var effectLayer in effectLayers)
			{
				effectLayer.MaxScaleCalue = scaleValue;
			}
		}

		public static void ScaleFxViaParticleEffectScaler(GameObject fxGO, float scaleValue)
		{
			// Requires a ParticleEffectScaler on the root object itself.
			fxGO.GetComponent<ParticleEffectScaler>().SetScale(scaleValue);
		}

		public float GetStateDurationRatio(float maxTime)
		{
			// Not clamped, e.g. fixedAge 1.5 with maxTime 1 gives 1.5; a maxTime near zero returns
			// 0.
			return Mathf.Approximately(maxTime, 0) ? 0 : fixedAge / maxTime;
		}

		private Vector3 moveVector = Vector3.zero;

		private Vector3 aimDirection = Vector3.forward;

		private int emoteRequest = -1;

		private AimAnimator aimAnimator;

		protected bool skill1InputReceived;

		protected bool skill2InputReceived;

		protected bool skill3InputReceived;

		protected bool skill4InputReceived;

		protected bool jumpInputReceived;

		protected bool sprintInputReceived;

		private bool hasAimAnimator;

		private CameraTargetParams.AimRequest aimRequest;

		protected NetworkIdentity m_thisInstance;
		protected NetworkUser m_thisUser;

		private NetworkComponent m_networkComponent;

		private NetworkHandler m_networkHandler;

		protected CharacterModelSwapBase m_characterModelSwap;

		private TransformationHandler m_transformationHandler;

		private KiHandler m_kihandler;

		private BonusStatHandler m_bonusStatHandler;

		private FlightHandler m_flightHandler;

		private CameraHandler m_cameraHandler;

		/// <summary>
		/// Defaults to true; BaseDuoSkill turns it off on entry.
		/// </summary>
		public bool m_canBeStunned = true;

		public bool m_allowHover = false;

		private Transform m_handRightBone = null;

		private Transform m_handLeftBone = null;

		/// <summary>
		/// Records whether this state holds a gravity counter; it is only used for the log checks
		/// above.
		/// </summary>
		private bool m_alteredGravity = false;
	}
}
