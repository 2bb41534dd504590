using Braritor.Data.Tag;



namespace Braritor.Data.Alarm
{
    /// <summary>
    /// 아이템 정보 구현 클래스
    /// </summary>
    public class _ItemBase
    {
        #region 생성자

        /// <summary>
        /// 초기화 생성자
        /// </summary>
        private _ItemBase()
        { }

        /// <summary>
        /// 초기화 생성자
        /// </summary>
        /// <param name="item">제어 아이템</param>
        /// <param name="type">형식</param>
        public _ItemBase(ControlItem item, TraceLogItemTypes type)
            : this()
        {
        }

        #endregion
    }
}
