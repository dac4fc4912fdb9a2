/*
 * Pairs the job a production slot needs with the sex it requires; only the constructors set these
 * values, and the single-argument constructor sets the sex to Sex.undefined.
 */
namespace Seltalia.Crazytv.GameState {
    using System;

    using Seltalia.Util.LogSystem;

    [Serializable]
    public class GenderRole {
        private JobType job;

        private Sex gender;

        public JobType Job {
            get {
                return this.job;
            }

            private set {
                this.job = value;
            }
        }

        public Sex Gender {
            get {
                return this.gender;
            }

            private set {
                this.gender = value;
            }
        }

        /// <summary>
        /// Leaves job and sex at their enum default values.
        /// </summary>
        public GenderRole() {}

        public GenderRole(JobType job) {
            this.Gender = Sex.undefined;
            this.Job = job;
        }

        public GenderRole(JobType job, Sex gender) {
            this.Gender = gender;
            this.Job = job;
        }
    }
}
