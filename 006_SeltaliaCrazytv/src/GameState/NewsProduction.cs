using System;
using Seltalia.Crazytv;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// News process gameState class
    /// </summary>
    [Serializable]
    public class NewsProduction : ProductionStep
    {
        /// <summary>
        /// maximum worker count, which can work at the news
        /// </summary>
        private const int MAX_NEWS_CASTER_COUNT = 2;
        /// <summary>
        /// maximum possible quality
        /// </summary>
        private const int MAX_RATING = 5;

        /// <summary>
        /// the news which is created
        /// </summary>
        protected readonly NetworkVar<News> news;
        /// <summary>
        /// the maximum rating, depending on the audience count
        /// </summary>
        protected readonly NetworkVar<int> maxRating;

        /// <summary>
        /// the news which is created
        /// </summary>
        public News News
        {
            get { return news; }
        }

        #region constructor

        /// <summary>
        /// Constructor used while deserializing
        /// </summary>
        /// <param name="objectId"></param>
        public NewsProduction(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// normal constructor
        /// </summary>
        /// <param name="news">the news to produce</param>
        public NewsProduction(News news, NewsRoom room)
            : base(MAX_NEWS_CASTER_COUNT, room.ObjectId)
        {
            this.news.Set(news);
            // Snippet changes update maxRating and the reachable quality. The handler is attached
            // in the normal constructor only.
            this.News.NewsSnippetsChanged += News_NewsSnippetsChanged;
            this.News.Rating.SetRating(0);
        }

        /// <summary>
        /// reevaluates the maximum rating and maximum possible quality, after a snippet was added, removed, or changed
        /// </summary>
        void News_NewsSnippetsChanged()
        {
            // maxRating is taken from the news rating at the moment the snippets change.
            maxRating.Set(News.Rating.Value);
            EvaluateHighestPossibleQuality();
        }
        #endregion

        /// <summary>
        /// flag, that determines wether a production is able to produce
        /// a news show needs targetaudiences to be produceable, so its overridden from productionstep 
        /// </summary>
        /// <returns></returns>
        protected override bool IsAbleToProduce()
        {
            return base.IsAbleToProduce() && (News.TargetAudiences.Count > 0);
        }

        /// <summary>
        /// raises the quality
        /// overrriden for setting the new rating
        /// </summary>
        protected override void RaiseQuality()
        {
            News.Rating.SetRating(currentQuality + 1);
            base.RaiseQuality();
        }

        /// <summary>
        /// decides, whether the given worker is assignable or not for the given slot
        /// </summary>
        /// <param name="slot">the slot to which a worker should be tested</param>
        /// <param name="worker">the worker which should be tested</param>
        /// <returns>a tri state, which informs about the result</returns>
        public override WorkerCheckResult CheckWorker(NamedDataSlot<Worker> slot, Worker worker)
        {
            int index = GetWorkerIdx(slot.DragDropName);
            if ((index < 0) || (index >= WorkerSlots))
                return WorkerCheckResult.Fail;
            // Here the cap is maxRating, which is driven by the news rating, rather than a fixed
            // constant.
            if (currentQuality == maxRating)
                return WorkerCheckResult.MaxReached;
            if (worker[GameData.Instance.ProductionAttributes.NewscasterAttributes.QualityAttribute] <= currentQuality)
                return WorkerCheckResult.Unskilled;
            return WorkerCheckResult.Success;
        }

        #region getter/setter

        /// <summary>
        /// gets the role of the worker at the given index
        /// </summary>
        /// <param name="idx">index of the worker</param>
        /// <returns></returns>
        public override GenderRole GetGenderRoleOf(int idx)
        {
            return new GenderRole(JobType.Newscaster);
        }

        /// <summary>
        /// returns the necessary points to reach the next quality level
        /// </summary>
        /// <param name="qual">the current quality level</param>
        /// <returns></returns>
        protected override int GetQualityPoints(int qual)
        {
            // Example: level 1 with a duration of 10 gives 20 points before the tech tree changes
            // it.
            return (int)Room.ElevatorStation.TechTree.modifyValue(
                TechData.Modifier.newsroom_speed,
                ((qual + 1) * News.Duration));
        }

        /// <summary>
        /// returns the attributes, which are needed to determine the speed of production
        /// </summary>
        /// <param name="workerIndex"></param>
        /// <param name="qualityValue"></param>
        /// <param name="speedUpValue"></param>
        /// <param name="speedDownValue"></param>
        protected override void GetAttributes(int workerIndex, out int qualityValue, out int speedUpValue, out int speedDownValue)
        {
            qualityValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.NewscasterAttributes.QualityAttribute];
            speedUpValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.NewscasterAttributes.SpeedUpAttribute];
            speedDownValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.NewscasterAttributes.SpeedDownAttribute];
        }

        /// <summary>
        /// called when the worker quits the production
        /// </summary>
        /// <param name="worker"></param>
        protected override void DoQuitWork(Worker worker)
        {
            base.DoQuitWork(worker);
            if (WorkerCount == 0)
            {
                IsPaused = true;
            }
        }
        #endregion


        public override void TerminateProduction()
        {
            // The news is released before the workers are released through the base method.
            News.ReleaseFromProduction();
            base.TerminateProduction();

        }

        /// <summary>
        /// evalutes the highest possible quality
        /// overridden, if there are none workers currently, the rating was limited to 5
        /// </summary>
        protected override void EvaluateHighestPossibleQuality()
        {
            // With no workers, the cap falls back to MAX_RATING so the reachable level still
            // reflects the snippets. In every case the cap is then limited to maxRating.
            if (WorkerCount > 0)
                base.EvaluateHighestPossibleQuality();
            else
                highestPossibleQuality.Set(MAX_RATING);
            if (highestPossibleQuality > maxRating)
                highestPossibleQuality.Set(maxRating);
        }

        protected override IGameObjectContainer GetResult()
        {
            // The tech tree modifier is applied to the rating every time the result slot is
            // requested, so repeated calls apply it again.
            News.Rating.SetRating((int)Math.Round(Room.ElevatorStation.TechTree.modifyValue(TechData.Modifier.news_quality, News.Rating.Value) ) ); //News_quality_cap is in quality points but UI derives them from rating points, so there's no need for further conversion
            return new NewsSlot(RESULT_NAME, ObjectId) {Object = this.News};
        }

        protected override Telecast GetTelecast()
        {
            return News;
        }
    }
}
