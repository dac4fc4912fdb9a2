/*
 * Moves a camera along an open spline that keeps growing ahead of it, and turns the camera
 * smoothly toward a point further along the path. The constructor seeds the spline from the
 * current or a fallback camera pose plus a few straight-line nodes; after that, Advance is called
 * with elapsed time. Advance moves the leg index and parameter, and AssertEnoughNodes asks
 * pointSupplier for new nodes whenever fewer than five legs lie ahead. Yaw, pitch and their speeds
 * persist between calls, so turns speed up and slow down instead of snapping.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.MogreUtil.Application;
using Seltalia.MogreUtil.Interpolation;
using Seltalia.Util;
using Seltalia.Util.Calculation;
using Seltalia.Crazytv.Client.Modes;

namespace Seltalia.Crazytv.Client {
	public class CameraInterpolated : CameraAbstract {
        /// <summary>
        /// Minimum spacing between accepted spline nodes, and the spacing of the seeded nodes;
        /// DIST_SQUARE lets AssertEnoughNodes compare distances without a square root.
        /// </summary>
        private static float DIST = 50;
        private static float DIST_SQUARE = DIST*DIST;
        public static float MIN_HEIGHT = 100;
        /// <summary>
        /// 50/50 = 1, so the parameter advances one leg per unit of time passed to Advance.
        /// </summary>
        private static float PARAMETER_SPEED = 50/DIST;
        private static float YAW_ACC = (float)System.Math.PI/20;
        private static float YAW_SPEED_MAX = (float)System.Math.PI/2;
        private static float PITCH_ACC = (float)System.Math.PI/200;
        private static float PITCH_SPEED_MAX = (float)System.Math.PI/20;
        private static float TARGET_PITCH = 0.5f;
        internal Camera Camera {
			get { return base.Camera; }
		}
        /// <summary>
        /// leg picks the spline segment and parameter the place within it; Advance keeps parameter
        /// at most 1.
        /// </summary>
        private int leg = 0;
		private float parameter;
		private Func<Vector3, IEnumerable<Vector3>> pointSupplier;
		private OpenSpline openSpline;
		private float yaw;
		private float pitch;
		private float yawSpeed;
		private float pitchSpeed;
        public CameraInterpolated(Ogre ogre, SceneManager sceneManager, Func<Vector3, IEnumerable<Vector3>> pointSupplier)
			: base(ogre, sceneManager) {
			this.pointSupplier = pointSupplier;
			// When a viewport exists and GetCurrentCamera succeeds, its out values become the
			// start pose; otherwise fixed constants and this camera's own FOV and aspect ratio are
			// used.
			Vector3 position = default(Vector3);
			Quaternion orientation = default(Quaternion);
			float fov = 0;
			float aspect = 0;
			if (ogre.Viewport != null && ogre.GetCurrentCamera(out position, out orientation, out fov, out aspect)) {
			}
			else {
				position = new Vector3(32.5468f, 100, -116.4174f);
				orientation = new Quaternion(-0.2599783f, 0.06638335f, 0.9333823f, 0.2383316f);
				fov = Camera.FOVy.ValueRadians;
				aspect = Camera.AspectRatio;
			}
			openSpline = new OpenSpline();
			openSpline.Add(position);
            
            Vector3 direction;
            // Head toward the game's focus point on the ground plane (y = 0) if a game mode
            // exists, else along the camera's current direction.
            if (ClientMain.ModeProxy != null && ClientMain.ModeProxy.Exists<ModeGame>()) {
                Vector2 focus = ClientMain.ModeGame.FocusPosition;
                direction = new Vector3(focus.x, 0, focus.y) - position;
            }
            else {
                direction = Camera.Direction;
            }
            direction.Normalise();

			// Seed up to ten nodes DIST apart, stopping at the first below MIN_HEIGHT; from y =
			// 100 any downward direction stops at i = 1, leaving AssertEnoughNodes to extend the
			// path.
			for (int i = 1; i <= 10; i++) {
				Vector3 nextPosition = position + direction*DIST*i;
				if (nextPosition.y < MIN_HEIGHT) {
                    break;
				}
				openSpline.Add(nextPosition);
			}
			AssertEnoughNodes();
			Camera.Position = position;
			Camera.Orientation = orientation;
			Camera.FOVy = fov;
			Camera.AspectRatio = aspect;

            if (ClientMain.ModeProxy != null && ClientMain.ModeProxy.Exists<ModeGame>()) {
                yaw = ClientMain.ModeGame.Yaw;
                pitch = ClientMain.ModeGame.PITCH;
            }
            else {
                yaw = (float)System.Math.PI / 8;
                pitch = 0.6f;
            }

            yawSpeed = 0;
            pitchSpeed = 0;
        }

        /// <summary>
        /// Built with the predicates |f| &gt; 0.3 and |f| &lt; 0.03 and an initial false; while its
        /// status is false, Advance changes neither yaw nor pitch.
        /// </summary>
        private SchmittTrigger<float> schmittTrigger = new SchmittTrigger<float>(f => System.Math.Abs(f) > 0.3f,
                                                                                 f => System.Math.Abs(f) < 0.03f, false);
		public void Advance(float time) {
			// Whole legs are carried out of the parameter, topping up nodes after each; leg 0,
			// parameter 0.2 and time 2.5 give 2.7, then leg 2 at 0.7.
			parameter += time*PARAMETER_SPEED;
			while (parameter > 1) {
				leg++;
				parameter--;
				AssertEnoughNodes();
			}
			Vector3 position = openSpline.Interpolate(leg, parameter);
			Camera.Position = position;
            // With parameter at most 1, a lookahead of 3.99 lands at most four legs on, which
            // AssertEnoughNodes keeps inside the calculated legs.
            Vector3 targetPosition = Interpolate(3.99f);
			Vector3 direction = targetPosition - position;
			// Target yaw comes from the horizontal direction only, measured from +X and negated
			// when z is negative, so it lies in [-π, π]; near-zero directions are skipped.
			direction.y = 0;
			if (direction.SquaredLength > 0.0001f) {
				Vector2 vector2 = new Vector2(direction.x, direction.z);
				vector2.Normalise();
				float dot = Vector2.UNIT_X.DotProduct(vector2);
				float targetYaw = (float) System.Math.Acos(dot);
				if (direction.z < 0) {
					targetYaw = -targetYaw;
				}
				if (schmittTrigger.EvaluateStatus(targetYaw - yaw)) {
					float yawDelta = MathHelper.NormalizeRadian(targetYaw - yaw);
					// The same turn taken the other way round the circle, e.g. a delta of 1 gives
					// 1 - 2π ≈ -5.28; whichever movement has the smaller T is used.
					float yawDeltaOther = yawDelta < 0 ? yawDelta + 2*(float)System.Math.PI : yawDelta - 2*(float)System.Math.PI;
					PiecewiseAcceleratedMovement movementYawShort = new PiecewiseAcceleratedMovement(yawDelta, yaw, yawSpeed,
					                                                                                  YAW_SPEED_MAX,
					                                                                                  YAW_ACC, 0);
					PiecewiseAcceleratedMovement movementYawOther = new PiecewiseAcceleratedMovement(yawDeltaOther, yaw, yawSpeed,
					                                                                                  YAW_SPEED_MAX,
					                                                                                  YAW_ACC, 0);
					PiecewiseAcceleratedMovement movementYaw = movementYawShort.T < movementYawOther.T ? movementYawShort : movementYawOther;
					yaw = movementYaw.GetPosition(time);
					yawSpeed = movementYaw.GetVelocity(time);
					// Pitch eases toward the fixed TARGET_PITCH the same way, but only on frames
					// where the yaw gate is open.
					float pitchDelta = MathHelper.NormalizeRadian(TARGET_PITCH - pitch);
					PiecewiseAcceleratedMovement movementPitch = new PiecewiseAcceleratedMovement(pitchDelta, pitch, pitchSpeed,
					                                                                               PITCH_SPEED_MAX,
					                                                                               PITCH_ACC, 0);
					pitch = movementPitch.GetPosition(time);
					pitchSpeed = movementPitch.GetVelocity(time);
					Camera.Orientation = new Quaternion(new Radian(yaw + (float)System.Math.PI/2), Vector3.NEGATIVE_UNIT_Y)*
					                     new Quaternion(new Radian(pitch), Vector3.NEGATIVE_UNIT_X);
				}
			}
		}
		/// <summary>
		/// Reads the spline ahead without moving the camera; leg 3, parameter 0.5 and lookahead
		/// 3.99 give 4.49, so leg 7 at 0.49.
		/// </summary>
		private Vector3 Interpolate(float lookahead) {
			int legClone = leg;
			float paramClone = parameter + lookahead;
			int truncate = (int)System.Math.Truncate(paramClone);
			legClone += truncate;
			paramClone -= truncate;
			return openSpline.Interpolate(legClone, paramClone);
		}
		/// <summary>
		/// Keeps NumCalculatedLegs above leg + 4. Each round feeds pointSupplier the last accepted
		/// node and adds every suggestion, raised to MIN_HEIGHT, that lies at least DIST from the
		/// node accepted before it.
		/// </summary>
		private void AssertEnoughNodes() {
			int more = 4;
			if (openSpline.NumCalculatedLegs > leg+more)
				return;
			int attempt = 0;
			Vector3 last = openSpline.LastNode;
			while (openSpline.NumCalculatedLegs <= leg + more) {
				bool changed = false;
				foreach (Vector3 suggestion in pointSupplier(last)) {
					Vector3 point = HeightCorrection(suggestion);
					float sqDist = Mogre.Math.Sqr(point.x-last.x)
						+ Mogre.Math.Sqr(point.y-last.y)
						+ Mogre.Math.Sqr(point.z-last.z);
					if (sqDist >= DIST_SQUARE) {
						changed = true;
						openSpline.Add(point);
						last = point;
					}
				}
				if (changed) {
					openSpline.UpdateTangents();
				}
				attempt++;
				// After eleven rounds the last node is repeated until enough legs exist, so the
				// loop ends even when the supplier yields nothing usable.
				if (attempt > 10) {
					while (openSpline.NumCalculatedLegs <= leg + more) {
						openSpline.Add(last);
						openSpline.UpdateTangents();
					}
					break;
				}
			}
		}
        private Vector3 HeightCorrection(Vector3 input) {
            if (input.y >= MIN_HEIGHT) {
                return input;
            }
            return new Vector3(input.x, MIN_HEIGHT, input.z);
        }
	}
}
