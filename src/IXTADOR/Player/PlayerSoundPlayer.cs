/*
 * Plays a player character's sound effects, taking clips and volumes from the PlayerModelDetails
 * and PlayerActionDetails components found in children. Init must run first: it stores the clips,
 * adds the long-lived AudioSource components to this GameObject and starts a timer for ambient
 * clips, and the other public methods rely on those sources. One-off sounds each get a fresh
 * AudioSource that is destroyed once its clip ends, while eating, drinking, swimming, running and
 * riding reuse sources that are kept. Attack, jump, death and ambient clips are chosen in turn by
 * per-instance indices that wrap to zero.
 */
using System;
using UnityEngine;

namespace IXTADOR.Player {
	public class PlayerSoundPlayer : MonoBehaviour {
		/// <summary>
		/// Raised after every timer-driven ambient or starting clip has been started.
		/// </summary>
		public System.Action OnPlayRandomSound;

		private float sfxVolume;
		private float runningVolume;
		private AudioSource attackSource;
		private AudioSource randomOrStartingSource;

		private AudioSource eatSource;
		private AudioSource drinkSource;
		private AudioSource swimSource;
		private AudioSource runSource;
		private AudioSource rideSource;
		private AudioClip[] attackClips;
		private AudioClip[] deathClips;
		private AudioClip[] startingClips;
		private AudioClip[] randomClips;
		private AudioClip[] jumpClips;
		private AudioClip footStepClip;
		private AudioClip footStepBeforeClip;
		private AudioClip invincibilityClip;
		private int deathClipIndex;
		private int jumpClipIndex;
		private int randomSoundIndex;
		/// <summary>
		/// Makes the first PlayRandomSound call play a random starting clip; later calls walk
		/// through randomClips in order.
		/// </summary>
		private bool isFirst = true;

		private void OnDisable() {
			// Stops both repeating calls, the ambient timer started by Init and any ride repeat
			// from CheckRideSound.
			CancelInvoke();
		}

		private void PlayRandomSound() {
			AudioClip clip = null;
			if (isFirst) {
				isFirst = false;
				// The integer Range overload excludes its maximum, so the index runs from 0 to
				// Length-1.
				clip = startingClips[UnityEngine.Random.Range(0, startingClips.Length)];
			}
			else {
				clip = randomClips[randomSoundIndex];
				randomSoundIndex++;
				// With three clips the played indices go 0, 1, 2, 0, 1 and so on.
				if (randomSoundIndex >= randomClips.Length) {
					randomSoundIndex = 0;
				}
			}

			randomOrStartingSource.PlayOneShot(clip);

			if (OnPlayRandomSound != null) {
				OnPlayRandomSound();
			}
		}

		/// <summary>
		/// Adds a separate component on each call so overlapping sounds don't cut each other off,
		/// and removes only that component after the clip's length in seconds.
		/// </summary>
		private AudioSource PlayTempSource(AudioClip clip) {
			AudioSource source = GetAudioSource(clip, false);
			source.Play();
			Destroy(source, source.clip.length);
			return source;
		}

		private AudioSource GetAudioSource(AudioClip clip, bool loop = false) {
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.playOnAwake = false;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.loop = loop;
			source.volume = sfxVolume;

			return source;
		}

		private void PlayFootStepSound() {
			AudioSource source = PlayTempSource(footStepClip);
			// Footsteps use the running volume rather than sfxVolume, but are muted whenever the
			// effects volume is zero.
			source.volume = runningVolume;

			if (sfxVolume == 0) {
				source.volume = 0;
			}
		}

		private void PlayFootStepBeforeSound() {
			AudioSource source = PlayTempSource(footStepBeforeClip);
			source.volume = runningVolume;

			if (sfxVolume == 0) {
				source.volume = 0;
			}
		}

		private void PlayRideSound() {
			rideSource.Play();
		}

		/// <summary>
		/// Each instance keeps its own indices, as each character has its own number of clips.
		/// </summary>
		private int attackClipIndex = 0;

		public void Init(float volume) {

			sfxVolume = volume;

			var playerModelDetails = GetComponentInChildren<PlayerModelDetails>();
			var playerActionDetails = GetComponentInChildren<PlayerActionDetails>();
			attackClips = playerModelDetails.attackClips;
			deathClips = playerModelDetails.deathClips;
			startingClips = playerModelDetails.startingClips;
			randomClips = playerModelDetails.randomClips;

			footStepClip = playerModelDetails.footStepClip;
			footStepBeforeClip = playerModelDetails.footStepBeforeClip;

			jumpClips = playerModelDetails.jumpClips;
			invincibilityClip = playerActionDetails.invinciblityClip;

			var swimmingClip = playerModelDetails.swimmingClip;
			var eatingClip = playerModelDetails.eatingClip;
			var drinkingClip = playerModelDetails.drinkingClip;
			runningVolume = playerActionDetails.runningSourceVolume;

			// The first clips only seed these sources, since the clip that is played is passed to
			// PlayOneShot, but the arrays must hold at least one clip.
			attackSource = GetAudioSource(attackClips[0], false);
			randomOrStartingSource = GetAudioSource(startingClips[0], false);

			eatSource = GetAudioSource(eatingClip, true);
			drinkSource = GetAudioSource(drinkingClip, true);
			swimSource = GetAudioSource(swimmingClip);

			// Runs after sfxVolume is set because GetAudioSource copies that value into the new
			// run source.
			CheckRunningSound();

			swimSource.volume = runningVolume;

			if (sfxVolume == 0) {
				swimSource.volume = 0;
			}

			// Only the attack and ambient sources follow later volume changes; the eat, drink,
			// swim and run sources keep the volume they were given here.
			AdjustVolume(sfxVolume);

			// The first ambient clip plays after one second, then one plays every
			// randomSoundInterval seconds.
			InvokeRepeating("PlayRandomSound", 1, playerActionDetails.randomSoundInterval);
		}

		/// <summary>
		/// Destroys any existing run source first, then creates a new one only when the model plays
		/// no footstep sounds; otherwise it reloads the footstep clips, and runSource stays null.
		/// </summary>
		public void CheckRunningSound() {
			var animal = GetComponentInChildren<PlayerModelDetails>();
			if (runSource != null) {
				Destroy(runSource);
				runSource = null;
			}

			if (!animal.playFootStepSound) {
				runSource = GetAudioSource(animal.runningClip);
			}
			else {
				footStepClip = animal.footStepClip;
				footStepBeforeClip = animal.footStepBeforeClip;
			}
		}

		public void AdjustVolume(float val) {
			// Temporary sources created later pick up this value through GetAudioSource.
			sfxVolume = val;

			attackSource.volume = val;
			randomOrStartingSource.volume = val;
		}

		public void PlayInvincibilitySound() {
			PlayTempSource(invincibilityClip);
		}

		public void PlayAttackSound() {
			var clip = attackClips[attackClipIndex];
			attackClipIndex++;

			if (attackClipIndex >= attackClips.Length) {
				attackClipIndex = 0;
			}

			if (attackSource.isPlaying) {
				attackSource.Stop();
			}
			attackSource.PlayOneShot(clip);
		}

		public void PlayJumpSound() {
			var clip = jumpClips[jumpClipIndex];
			jumpClipIndex++;

			if (jumpClipIndex >= jumpClips.Length) {
				jumpClipIndex = 0;
			}

			PlayTempSource(clip);
		}

		public void PlayDeathSound() {
			var clip = deathClips[deathClipIndex];
			deathClipIndex++;

			if (deathClipIndex >= deathClips.Length) {
				deathClipIndex = 0;
			}

			PlayTempSource(clip);
		}

		public void PlayWalkStepSound() {
			PlayFootStepSound();
		}

		public void PlayRunStepSound() {
			PlayFootStepSound();
		}

		public void PlayWalkStepBeforeSound() {
			PlayFootStepBeforeSound();
		}

		public void PlayRunStepBeforeSound() {
			PlayFootStepBeforeSound();
		}

		public void PlayEatSound() {
			eatSource.Play();
		}

		public void PlayDrinkSound() {
			drinkSource.Play();
		}

		public void StopEatSound() {
			eatSource.Stop();
		}

		public void StopDrinkSound() {
			drinkSource.Stop();
		}

		public void PlaySwimSound() {
			if (!swimSource.isPlaying) {
				swimSource.Play();
			}
		}

		public void StopSwimSound() {
			swimSource.Stop();
		}

		public void PlayRunSound() {
			// runSource is null when the model uses footstep sounds, so the call does nothing in
			// that case.
			if (runSource && !runSource.isPlaying) {
				runSource.Play();
			}
		}

		public void StopRunSound() {
			if (runSource) {
				runSource.Stop();
			}
		}

		/// <summary>
		/// With a clip, the call first recurses with null to remove any previous ride source and
		/// its repeat, then replays the new clip every interval seconds starting after 0.1 seconds;
		/// with null it only removes them.
		/// </summary>
		public void CheckRideSound(AudioClip clip, float interval) {
			if (clip != null) {
				CheckRideSound(null, interval);
				rideSource = GetAudioSource(clip);
				InvokeRepeating("PlayRideSound", 0.1f, interval);
			}
			else if (rideSource != null) {
				CancelInvoke("PlayRideSound");
				Destroy(rideSource);
				rideSource = null;
			}
		}
	}
}
