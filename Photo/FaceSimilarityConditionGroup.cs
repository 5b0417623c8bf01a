/*
 * Combines several similarity conditions, which can be single conditions or nested groups, with
 * AND or OR. GetSimilarity scores every child and either multiplies the scores as percentages
 * (AND) or takes the largest (OR). It stores the result and, in OR mode, the winning child's face
 * index. Satisfy instead calls each child's own Satisfy and stops as soon as the outcome is
 * decided, so the group applies no threshold of its own.
 */
using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// ------------------------------------------------------------------------------
    /// <summary>
    /// 顔の似度度のグループ
    /// </summary>
    /// ------------------------------------------------------------------------------
    public class FaceSimilarityConditionGroup : FaceSimilarityConditionBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FaceSimilarityConditionGroup()
        {
            this.m_conditions = new List<FaceSimilarityConditionBase>();
        }

        /// <summary>
        /// 似度度のリスト
        /// </summary>
        public List<FaceSimilarityConditionBase> Conditions
        {
            get
            {
                return this.m_conditions;
            }
        }

        /// <summary>
        /// And演算かどうかを判定　そうじゃない場合はOr演算
        /// </summary>
        public bool IsAndOperation
        {
            get
            {
                return this.m_isAndOperation;
            }
            set
            {
                this.m_isAndOperation = value;
            }
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 比較する条件を適合するかどうか判断して値を返します
        /// </summary>
        /// <param name="compareFaceList">比較対象の顔情報のリスト</param>
        /// <returns>似度度</returns>
        /// ------------------------------------------------------------------------------
        public override int GetSimilarity(List<PhotoFaceInfo> compareFaceList)
        {
            // AND starts at 100 as the neutral factor and OR starts at 0, so an empty group scores
            // 100 or 0.
            int similarity =  this.m_isAndOperation ? 100 : 0;
            // This is the default index, and AND mode never changes it.
            this.HighestSimilarityFaceIndex = 1;

            foreach (FaceSimilarityConditionBase condition in this.m_conditions)
            {
                int highestSimilarity = condition.GetSimilarity(compareFaceList);
                if (this.m_isAndOperation)
                {
                    // Scores act as percentages: children scoring 80 and then 50 give 100*80/100 =
                    // 80, then 50*80/100 = 40, with integer division truncating.
                    similarity = highestSimilarity * similarity / 100;
                }
                else
                {
                    if (similarity < highestSimilarity)
                    {
                        // Read after the child's GetSimilarity ran, so it is whatever index that
                        // child holds after scoring. Only a strictly higher score moves it, so
                        // ties keep the earlier child.
                        this.HighestSimilarityFaceIndex = condition.HighestSimilarityFaceIndex;
                    }
                    similarity = Math.Max(similarity, highestSimilarity);
                }
            }
            this.HighestSimilarity = similarity;
            return similarity;
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 比較する条件を適合するかどうか判断して値を返します
        /// </summary>
        /// <param name="compareFaceList"></param>
        /// <returns></returns>
        /// ------------------------------------------------------------------------------
        public override bool Satisfy(List<PhotoFaceInfo> compareFaceList)
        {
            // Starting true means an empty group is satisfied in both AND and OR mode.
            bool satisfy = true;

            foreach (FaceSimilarityConditionBase condition in this.m_conditions)
            {
                // The result is the last child evaluated: AND stops at the first false and OR at
                // the first true, and children after that point are not called.
                satisfy = condition.Satisfy(compareFaceList);

                if (this.m_isAndOperation)
                {
                    if (!satisfy)
                    {
                        break;
                    }
                }
                else
                {
                    if (satisfy)
                    {
                        break;
                    }
                }
            }
            return satisfy;
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 最低何人なら表示対処になるのかを数える
        /// </summary>
        /// <returns></returns>
        /// ------------------------------------------------------------------------------
        public override int GetMinimumPersonCount()
        {
            int personCount = 0;

            foreach (FaceSimilarityConditionBase condition in this.m_conditions)
            {
                if (this.m_isAndOperation)
                {
                    // AND needs every child's people, so children needing 2 and 1 give 3. OR needs
                    // only the most demanding single child, which gives 2. No children gives 0.
                    personCount += condition.GetMinimumPersonCount();
                }
                else
                {
                    personCount = Math.Max(personCount, condition.GetMinimumPersonCount());
                }
            }

            return personCount;
        }

        private List<FaceSimilarityConditionBase> m_conditions;
        private bool m_isAndOperation;
    }
}
