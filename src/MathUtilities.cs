using UnityEngine;

[System.Serializable]
public class MathUtilities : MonoBehaviour
{
    //This holds all of our lambda equations for use when are drilling or repairing strucutres. Would be different for each tower evolution theoretically

    //A powerful class that should be used to make binding process more immersive but without the need to hold off game action

    public static MathUtilities MathUtil;

    void Awake()
    {
        if (MathUtil != null)

            Destroy(this);
        else
            MathUtil = this;

        DontDestroyOnLoad(this);
    }
    /// <summary>
    /// A plain class, so its owner must call Update every frame.
    /// </summary>
    [System.Serializable]
    public class EstimatedTime
    {
        public float baseTimeRequirment;
        public float currentTimeMultiplier;
        public float rate;
        public float progress;
        public float estimatedTime;
        public float percentageProgress;
        public float calculatedTimeRemaining;
        public bool isActivated;
        public bool isComplete;

        /// <summary>
        /// Start and complete only toggle isActivated. Progress is kept, so starting again resumes
        /// the timer.
        /// </summary>
        public void StartTimer()
        {
            if (isActivated)
                return;

            isActivated = true;
        }

        public void CompleteTimer()
        {
            if (!isActivated)
                return;

            isActivated = false;
        }

        public void Update()
        {
            if (isActivated)
                UpdateTime();
        }

        /// <summary>
        /// With base 10 and multiplier 2, estimatedTime is 5. After progress 4, percentage is 40
        /// and time remaining is 3. If either value is zero, as after Reset, the divisions give
        /// infinity or NaN and isComplete is never set.
        /// </summary>
        public void UpdateTime()
        {
            //Estimate total time needed based off of our provided multiplier
            rate = Time.deltaTime * currentTimeMultiplier;
            //Track the progress made so far
            progress = progress + rate;
            //Track total time needed
            estimatedTime = baseTimeRequirment / this.currentTimeMultiplier;
            //track how much we have completed
            percentageProgress = ((this.progress / this.baseTimeRequirment) * 100);
            //Final caluclation of time remaining pased on completion bars
            calculatedTimeRemaining = (this.estimatedTime - ((this.percentageProgress / 100) * this.estimatedTime));

            // Once set, isComplete stays true until Reset.
            if (calculatedTimeRemaining <= 0)
                isComplete = true;
        }

        public void Reset()
        {
            this.baseTimeRequirment = 0;
            this.currentTimeMultiplier = 0;
            this.rate = 0;
            this.progress = 0;
            this.estimatedTime = 0;
            this.percentageProgress = 0;
            this.calculatedTimeRemaining = 0;
            this.isActivated = false;
            this.isComplete = false;
        }

    }

    /// <summary>
    /// The distance is uniform in radius, not in area, so points cluster toward the inner edge. y
    /// is copied from the origin.
    /// </summary>
    public static Vector3 RandomPointInAnnulus(Vector3 currentOrigin, float minRadius, float maxRadius)
    {

        Vector2 ogPos = new Vector2(currentOrigin.x, currentOrigin.z);

        Vector2 randomDirection = Random.insideUnitCircle.normalized;

        float randomDistance = Random.Range(minRadius, maxRadius);

        Vector2 point = ogPos + (randomDirection * randomDistance);

        return new Vector3(point.x, currentOrigin.y, point.y);
    }

    /// <summary>
    /// Uses unscaled time, so it still moves when timeScale is 0. With rate 5 and a 0.02 frame,
    /// each call keeps 90% of the value.
    /// </summary>
    public float LerpToZero(float currentFloat, float rate)
    {
        return Mathf.Lerp(currentFloat, 0, Time.unscaledDeltaTime * rate);
    }

    public static float GetCurveValue(AnimationCurve animationCurve, float time)
    {
        return animationCurve.Evaluate(time);
    }

}
