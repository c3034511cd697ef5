using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts {
    //Class PseudoRandom, this class aims to reduce the chance to pull the same number in succession.
    //The higher the number of elements, the greatest the chance to pull the same number in succession.
    //A great example it is the behavior of roulette in casinos and the rule of non-repetition. 


    public class PseudoRandom {
        //Dictionary filled out in case that the dictionary hasn't been created.
        private Dictionary<int, float> probabilities;

        //Random generator used to pull a number between 0 and 100.
        private System.Random _random = new System.Random();

        //Constructor's class.
        public PseudoRandom() {

        }

        //Return the final value, upRange for the size of our dictionary or Probabilities list.
        public int GetInt(float upRange) {

            // The draw is cut to a whole number from 0 to 99. It is compared against running sums
            // of the weights, which total 100, so each index wins with a chance equal to its
            // weight in percent. If float rounding leaves every running sum at or below the draw,
            // the loop ends without a match and -1 is returned.
            float value = (int)(_random.NextDouble() * 100);
            //Local variable that store's the final value.
            int rndValue = -1;

            //In case that Probabilities dictionary has't been initiated, it's created new.
            if (probabilities == null) {
                //Create the dictionary.
                probabilities = new Dictionary<int, float>();

                //Fulfill dictionary and the chances of all the numbers are equal
                for (int i = 0; i < upRange; i++) {
                    // Weights are built only on the first call, so later calls keep this table.
                    // Each starts at 100 / upRange. With upRange 4 that is 25 each. Picking 2 then
                    // drops it to 17.5 and lifts the other three by 2.5 to 27.5, so the total
                    // stays 100.
                    probabilities.Add(i, 100.0f / upRange);
                }
            }

            //Local variable
            float sumTotal = 0;
            //For each position
            for (int rnd = 0; rnd < upRange; rnd++) {
                //Sum the position value to sumTotal
                sumTotal += probabilities[rnd];
                //If this sum value is greater than the random value generated
                if (sumTotal > value) {

                    //We store the value as result
                    rndValue = rnd;

                    //Store the value at this position
                    float value1 = probabilities[rnd];
                    //Remove 30% of points in the result position.
                    probabilities[rnd] = value1 - 30.0f / upRange;

                    //For each value of all the result
                    for (int j = 0; j < upRange; j++) {
                        //Store the value on this position
                        float value2 = probabilities[j];
                        //If this position is different that the result number
                        if (j != rnd) {
                            //Add the removed points to the other numbers, distributing them evenly so the total of the dictionary stays equal to 100
                            probabilities[j] = value2 + 30.0f / upRange / (upRange - 1);
                        }
                    }
                    //Exit from the loop
                    break;
                }
            }

            //Return result
            return rndValue;
        }

    }
}
