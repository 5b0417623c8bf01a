/*
 * Scores how closely the faces found in one photo match a set of base faces, and turns that score
 * into a pass or fail filter. GetSimilarity passes the photo's face model data and face types to a
 * FaceDetectClassify evaluator. It sends either all base faces in one call or one base face at a
 * time, keeps the best integer score, and can scale each score by an age coefficient. Satisfy
 * compares the score with SimilarityLimitValue. GetMinimumPersonCount reports how many people the
 * condition requires. When GetSimilarity gets past its early exits, it can record the best score
 * and its 1-based base-face position in HighestSimilarity and HighestSimilarityFaceIndex.
 */
using Com.Pelvitia.PC.MediaSurfing.Collaborators.FaceDetectClassify;
using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class FaceSimilarityCondition : FaceSimilarityConditionBase
    {
        public FaceSimilarityCondition()
        {
            // Base faces start empty, so GetSimilarity returns 0 until callers add faces through
            // BaseFaces.
            m_baseFaces = new List<PhotoFaceInfo>();
            // Starting at the sentinel means there is no date cutoff and no age coefficient until
            // DateTimeLimitValue is set.
            this.m_dateTimeLimitValue = s_defaultDateTimeLimit;
            this.m_ageCoefficient = new FaceSimilarityAgeCoefficient();
            // One evaluator instance is kept per condition and reused for every comparison.
            m_faceDetectClassify = new FaceDetectClassify();
        }

        /// <summary>
        /// 基準となる顔情報のリスト
        /// </summary>
        public List<PhotoFaceInfo> BaseFaces
        {
            get
            {
                // Returns the live list with no setter, so callers fill it in place.
                return this.m_baseFaces;
            }
        }

        /// <summary>
        /// 基準となる顔情報に含まれる全てを含んでいる必要があるかどうか
        /// </summary>
        public bool MustContainAllFaces
        {
            // True scores all base faces together in one evaluator call; false scores each base
            // face separately and keeps the best score.
            get
            {
                return this.m_mustContainAllFaces;
            }
            set
            {
                this.m_mustContainAllFaces = value;
            }
        }

        /// <summary>
        /// フィルタリングするときの似顔度限界値
        /// </summary>
        public int SimilarityLimitValue
        {
            get
            {
                return this.m_similarityLimitValue;
            }
            set
            {
                this.m_similarityLimitValue = value;
            }
        }

        /// <summary>
        /// この日時より前のフィルタリングの対象としない
        /// </summary>
        public DateTime DateTimeLimitValue
        {
            // Photos whose first face is dated before this value score 0, and ages are counted
            // from this value when the age coefficient applies; leaving it at the default turns
            // off both.
            get
            {
                return this.m_dateTimeLimitValue;
            }
            set
            {
                this.m_dateTimeLimitValue = value;
            }
        }

        /// <summary>
        /// 年齢比較係数計算を有効にするかどうか
        /// </summary>
        public bool AgeCoefficientEnabled
        {
            // Has an effect only when DateTimeLimitValue differs from the default.
            get
            {
                return this.m_ageCoefficientEnabled;
            }
            set
            {
                this.m_ageCoefficientEnabled = value;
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
            // With no base faces there is nothing to match, so the score is 0 and the Highest
            // properties are left untouched.
            if (this.m_baseFaces.Count <= 0) return 0;

            if (compareFaceList != null && compareFaceList.Count > 0)
            {
                // Only the first face's PhotoDate is checked, so the whole list is treated as the
                // faces of a single photo.
                if (compareFaceList[0].PhotoDate < this.m_dateTimeLimitValue)
                {
                    return 0;
                }

                int highestSimilarity = 0;
                // The compare-side arrays are built once and reused for every base face below;
                // index j pairs the model data and the face type of the same face.
                var compareEvaluateFaceModelData = new float[compareFaceList.Count][];
                var compareEvaluateFaceDerectionType = new int[compareFaceList.Count];
                for (int j = 0; j < compareFaceList.Count; j++)
                {
                    compareEvaluateFaceModelData[j] = compareFaceList[j].FaceModelData;
                    compareEvaluateFaceDerectionType[j] = compareFaceList[j].FaceType;
                }

                // すべて含んでいる場合
                if (this.m_mustContainAllFaces)
                {
                    // All base faces go to the evaluator in one call, so the result is one
                    // combined score rather than the best of several individual scores.
                    var allBaseFaceModelData = new float[this.m_baseFaces.Count][];
                    var allBaseFaceDirectionType = new int[this.m_baseFaces.Count];
                    for (int i = 0; i < this.m_baseFaces.Count; i++)
                    {
                        allBaseFaceModelData[i] = this.m_baseFaces[i].FaceModelData;
                        allBaseFaceDirectionType[i] = this.m_baseFaces[i].FaceType;
                    }

                    highestSimilarity = this.m_faceDetectClassify.FaceInProbabilityEvaluate_byFaceModel(compareEvaluateFaceModelData, compareEvaluateFaceDerectionType,
                                                                                                        allBaseFaceModelData, allBaseFaceDirectionType);
                    // A single combined score has no winning base face, so the index is fixed at
                    // 1.
                    this.HighestSimilarityFaceIndex = 1;
                    this.HighestSimilarity = highestSimilarity;
                    return highestSimilarity;
                }

                // １つでも含んでいれば良い
                int evaluateIndex = 1;

                // 比較対象の写真データの撮影時間
                DateTime compareDateTime = compareFaceList[0].PhotoDate;
                // Whole years from the date limit to the photo date. Photos earlier than the limit
                // already returned 0 above, so this is -1 only when no limit is set.
                int compareAge = GetAge(this.m_dateTimeLimitValue, compareDateTime);

                // These one-element arrays are reused across iterations; each pass overwrites slot
                // 0, so the evaluator sees exactly one base face.
                var oneBaseFaceModelData = new float[1][];
                var oneBaseFaceDirectionType = new int[1];
                foreach (var baseFace in this.m_baseFaces)
                {
                    oneBaseFaceModelData[0] = baseFace.FaceModelData;
                    oneBaseFaceDirectionType[0] = baseFace.FaceType;

                    int similarity = this.m_faceDetectClassify.FaceInProbabilityEvaluate_byFaceModel(
                                                compareEvaluateFaceModelData, compareEvaluateFaceDerectionType, 
                                                oneBaseFaceModelData, oneBaseFaceDirectionType);

                    // 2008/10/21 年齢比較係数を追加

                    // フィルタ条件の日付と、指定のフィルタ結果を算出する
                    if (this.m_dateTimeLimitValue != FaceSimilarityCondition.s_defaultDateTimeLimit && this.m_ageCoefficientEnabled)
                    {
                        // 基準になる人物に関する年齢を求める
                        DateTime baseDateTime = baseFace.PhotoDate;
                        // Counted from the same date limit as compareAge, and -1 when this base
                        // face's PhotoDate is earlier than the limit. The product below is
                        // truncated to int, so a coefficient of 0.85 times a similarity of 90
                        // gives 76.
                        int baseAge = GetAge(this.m_dateTimeLimitValue, baseDateTime);

                        // 年齢比較係数を求める
                        similarity = (int)(this.m_ageCoefficient.GetAgeCoefficient(baseAge, compareAge) * similarity);
                    }
                    // The strict comparison keeps the earliest base face on ties. Because the
                    // running best starts at 0, the Highest properties change only when some face
                    // scores above 0.
                    if (highestSimilarity < similarity)
                    {
                        highestSimilarity = similarity;
                        this.HighestSimilarityFaceIndex = evaluateIndex;
                        this.HighestSimilarity = similarity;
                    }

                    // Counts base faces from 1 in list order, which is the numbering
                    // HighestSimilarityFaceIndex reports.
                    evaluateIndex++;
                }
                return highestSimilarity;

            }

            // A null or empty compare list scores 0.
            return 0;
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 似度度が適合するかどうかを返します
        /// </summary>
        /// <param name="compareFaceList"></param>
        /// <returns></returns>
        /// ------------------------------------------------------------------------------
        public override bool Satisfy(List<PhotoFaceInfo> compareFaceList)
        {
            // Calls GetSimilarity, so it also updates the Highest properties. A score equal to the
            // limit passes: with a limit of 70, a score of 70 passes and 69 fails.
            return (this.GetSimilarity(compareFaceList) < this.m_similarityLimitValue) ? false : true;
        }

        public override int GetMinimumPersonCount()
        {
            // In all-faces mode every base face must appear, so the count equals BaseFaces.Count.
            // Otherwise one match is enough, and Math.Min gives 0 when there are no base faces.
            if (this.m_mustContainAllFaces)
            {
                return this.m_baseFaces.Count;
            }
            else
            {
                return Math.Min(1, this.m_baseFaces.Count);
            }
        }

        /// <summary>
        /// 年齢を求める
        /// </summary>
        /// <param name="birthDate"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private static int GetAge(DateTime birthDate, DateTime date)
        {
            // The sentinel birthDate (meaning no limit), or a date earlier than birthDate, yields
            // -1 instead of an age.
            if (birthDate == FaceSimilarityCondition.s_defaultDateTimeLimit || date < birthDate)
            {
                return -1;
            }
            else
            {
                // The year difference is reduced by one when date's month and day fall before
                // birthDate's. For example, birthDate in year Y on month 5 day 20 and date in year
                // Y+10 on month 5 day 19 gives 10, then 9.
                int age = date.Year - birthDate.Year;
                if (date.Month < birthDate.Month ||
                   (date.Month == birthDate.Month && date.Day < birthDate.Day))
                {
                    age--;
                }
                return age;
            }
        }

        private List<PhotoFaceInfo> m_baseFaces;
		private bool m_mustContainAllFaces;
		private int m_similarityLimitValue;
        private DateTime m_dateTimeLimitValue;
        private bool m_ageCoefficientEnabled;
        private FaceSimilarityAgeCoefficient m_ageCoefficient;

        // 2008/10/22 再設定時にnewが呼ばれるのを防ぐため
        private static readonly DateTime s_defaultDateTimeLimit = new DateTime(1, 1, 1);
        // 顔検出判定クラス
        private FaceDetectClassify m_faceDetectClassify;
	}
}
