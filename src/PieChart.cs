/*
 * Draws a pie chart from stacked radial fills, where each percentage is added to a running total.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieChart : MonoBehaviour
{
    public Image[] pieChartImages;
    public float[] valuesToShow;


    public void SetValues(float[] valuesToSet)
    {
        ResetPieChart();

        float position = 0;

        for (int i = 0; i < valuesToSet.Length; i++)
        {
            // E.g. values 30 and 50 give fills 0.3 and 0.8, so image i fills to the sum of values
            // up to i.
            position += valuesToSet[i] / 100;
            pieChartImages[i].fillAmount = position;
        }
    }

    private void ResetPieChart()
    {
        for(int i = 0; i < pieChartImages.Length; i++)
        {
            pieChartImages[i].fillAmount = 0;
        }
    }
}
