using System;

namespace Seltalia.Util.Calculation
{
	/// <summary>
	/// t should be given in the Form "110 as 1.1"
	/// Das Objekt berechnet ein Stück einer Bewegung.
	/// distance=distancestart heißt, dass die Bewegung am Punkt distancestart startet.
	/// vstart ist die Bewegung, die am Punkt distancestart ausgeführt wird.
	/// vmaxabs ist die maximal zu erreichende Geschwindigkeit.
	/// accabs ist die Beschleunigung, die bei der Bewegung auftreten soll.
	/// tstart ist der Zeitpunkt, bei dem die Bewegung starten soll.
	/// </summary>
	public class PiecewiseAcceleratedMovement
	{
		private float distancestart; //distancestart
		private float vstart;  //vstart
		private float tstart;  //tstart

		private float vmax;
		private float acc0;
		private float acc2;

		private float t1;
		private float t2;
		private float tend;
		
		private float distance1;
		private float distance2;
		private float distanceend;

		//distance=distancestart heißt, dass die Bewegung am Punkt distancestart startet.
		//vstart ist die Bewegung, die am Punkt distancestart ausgeführt wird.
		//vmaxabs ist die maximal zu erreichende Geschwindigkeit.
		//accabs ist die Beschleunigung, die bei der Bewegung auftreten soll.
		//tstart ist der Zeitpunkt, bei dem die Bewegung starten soll.
		public PiecewiseAcceleratedMovement(float distance, float distancestart, float vstart, float vmaxabs, float accabs, float tstart)
		{
			vmaxabs = Math.Abs(vmaxabs);
			accabs = Math.Abs(accabs);
			vstart = Math.Max(vstart, -vmaxabs);
			vstart = Math.Min(vstart, vmaxabs);

			this.distancestart = distancestart;
			this.vstart = vstart;
			this.tstart = tstart;
			distanceend = distancestart + distance;

			// A negative distance is solved as positive, and both branches below restore the
			// signs.
			bool invert = distance < 0f;
			if (invert)
			{
				distance = -distance;
				vstart = -vstart;
			}

			// t1_ is the time to brake from vstart to rest, and deltaxStartBrems is the distance
			// covered while doing so.
			float t1_ = Math.Abs(vstart/accabs);
			float deltaxStartBrems = 0.5f*t1_*vstart;
			float deltax2 = distance-deltaxStartBrems;

			// If moving away from the target, or unable to stop before it, the profile brakes to
			// rest first and then plans from standstill.
			bool turnFlag = deltaxStartBrems < 0f || distance < deltaxStartBrems;
			float vstartMul = turnFlag? 0f: vstart;

			vmax = (turnFlag? -1: 1)*(vstart>=0f? 1: -1)*vmaxabs;
			acc0 = (turnFlag? -1: 1)*(vstart>=0f? 1: -1)*accabs;
			acc2 = -1f*acc0;

			float halbdeltax2 = deltax2*0.5f;
			float t2plust3halbe = (vmax*vmax - vstartMul*vstartMul) / (2f*acc0);
			// If accelerating to vmax would use more than half the remaining distance, vmax is
			// never reached. The profile becomes a triangle with t1 == t2, and vmax is recomputed
			// as the peak velocity.
			if (halbdeltax2 >= 0f && t2plust3halbe > halbdeltax2 ||
				halbdeltax2 <= 0f && t2plust3halbe < halbdeltax2)
			{
				float t3 = ((float) Math.Sqrt((double) (halbdeltax2*2f*acc0 + vstartMul*vstartMul)) - vstartMul) / accabs;

                if (invert)
                {
                    acc0 = -acc0;
                    acc2 = -acc2;
                    vstart = -vstart;
                    vmax = -vmax;
                }

				t1 = (turnFlag? t1_: 0f) + t3 + tstart;
				distance1 = (vstart + 0.5f*acc0*(t1-tstart))*(t1-tstart) + distancestart;

				t2 = t1;
				distance2 = distance1;

				vmax = vstart + (t1 - tstart)*acc0;

				tend = (turnFlag? 0f: t1_) + t3 + t2;

				return;
			}
			else
			{
				// Example: distance 10, vstart 0, vmaxabs 2, accabs 1 and tstart 0 give t1 2, t2
				// 5, tend 7, distance1 2 and distance2 8.
				float t3 = (vmax - vstartMul)/acc0;
				float t2minust1 = (halbdeltax2 - t2plust3halbe)/vmax;

                if (invert)
                {
                    acc0 = -acc0;
                    acc2 = -acc2;
                    vstart = -vstart;
                    vmax = -vmax;
                }

				t1 = (turnFlag? t1_: 0f) + t3 + tstart;
				distance1 = (vstart + 0.5f*acc0*(t1-tstart))*(t1-tstart) + distancestart;

				t2 = 2*t2minust1 + t1;
				distance2 = distance1 + vmax*(t2 - t1);

				// Deceleration from vmax to rest takes t3, plus t1_ when vstart was not braked to
				// rest first.
				tend = (turnFlag? 0f: t1_) + t3 + t2;
				
				return;
			}
		}

		public float GetPosition(float time)
		{
			if (time > tend)
				return distanceend;
			else
			if (time > t2)
				return distance2 + (vmax + 0.5f*acc2*(time-t2))*(time-t2);
			else
			if (time > t1)
				return distance1 + vmax*(time-t1);
			else
			if (time > tstart)
				return distancestart + (vstart + 0.5f*acc0*(time-tstart))*(time-tstart);
			else
				return distancestart;
		}

		public float GetVelocity(float time)
		{
			if (time > tend)
				return 0f;
			else
			if (time > t2)
				return vmax + acc2*(time-t2);
			else
			if (time > t1)
				return vmax;
			else
			if (time > tstart)
				return vstart + acc0*(time-tstart);
			else
				return vstart;
		}

	    public float T
	    {
	        get { return tend; }
	    }
	}
}
