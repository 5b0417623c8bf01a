/*
 * Abstract base that requires an AND/OR flag and a similarity limit. The XmlInclude attributes let
 * XmlSerializer write and read either derived type wherever this base type is declared.
 */
using System.Xml.Serialization;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// ------------------------------------------------------------------------------
    /// <summary>
    /// 人物ビューの条件
    /// </summary>
    /// ------------------------------------------------------------------------------
    [XmlInclude(typeof(PersonViewConditionGroup))]
    [XmlInclude(typeof(PersonViewCondition))]
    public abstract class IPersonViewCondition
    {
        public IPersonViewCondition()
        {
        }

        public abstract bool IsAndOperation
        {
            get;
            set;
        }

        public abstract int SimilarityLimitValue
        {
            get;
            set;
        }
    }
}
