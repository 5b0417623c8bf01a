/*
 * Holds the settings of one person-view condition: the base faces of a person group, a similarity
 * limit and an AND/OR flag, with no logic of its own. It is one of the two types named by
 * XmlInclude on IPersonViewCondition, so it can be serialized through that base type.
 */
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// ------------------------------------------------------------------------------
    /// <summary>
    /// 人物ビューの条件
    /// </summary>
    /// ------------------------------------------------------------------------------
    public class PersonViewCondition : IPersonViewCondition
    {
        public PersonViewCondition()
        {
            // The list is assigned only here and Faces has no setter, so after construction it is
            // never null and callers add faces to it in place.
            this.m_faces = new List<PhotoFaceInfo>();
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// フィルタリングするときの似顔度限界値
        /// </summary>
        /// ------------------------------------------------------------------------------
        public override int SimilarityLimitValue
        {
            get
            {
                return this.m_similarityLimitValue;
            }
            // The value is stored as given, with no range check.
            set
            {
                this.m_similarityLimitValue = value;
            }
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 全部含むかどうか判定　そうじゃない場合は似ている人が１人でもいれば含まれる
        /// </summary>
        /// ------------------------------------------------------------------------------
        public override bool IsAndOperation
        {
            get
            {
                return this.m_isAndOperation;
            }
            // True asks for every base face in Faces to be found; false accepts a photo with one
            // similar person.
            set
            {
                this.m_isAndOperation = value;
            }
        }

        /// ------------------------------------------------------------------------------
        /// <summary>
        /// 基準となる人グループの顔情報のリスト
        /// </summary>
        /// ------------------------------------------------------------------------------
        public List<PhotoFaceInfo> Faces
        {
            get
            {
                // Returns the live list rather than a copy, so changes made through it alter this
                // condition directly.
                return this.m_faces;
            }
        }

        // 許容される似顔度の下限値
        private int m_similarityLimitValue;

        // 全ての条件を満たした時のみ検索結果になるかどうか
        private bool m_isAndOperation;

        // 検索の基となる人グループの顔情報（ファイルにシリアライズするため配列はとらない）
        private List<PhotoFaceInfo> m_faces;
    }
}
