/*
 * Carries the result of an FCM export: the produced bytes and piece count, plus sets of error and
 * warning codes. Success simply means that no error was recorded. The count-based constructor
 * turns each positive exclusion or adjustment count into one warning, while the other constructor
 * builds a result holding only an error.
 */
using System.Collections.Generic;

namespace ScanCanvas.Fcmx
{    
    public class FcmExportReturnValue
    {        
        #region 프로퍼티
        public bool Success => Errors.Count == 0;

        public int PieceCount { get; }

        public int RemovePathCount { get; }

        /// <summary>
        /// Left null by the error-only constructor.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// A HashSet, so adding a code twice, or two enum names sharing a value such as ErrS01 and
        /// E10001, keeps one entry.
        /// </summary>
        public HashSet<ErrorCode> Errors { get; } = new HashSet<ErrorCode>();

        public HashSet<WarningCode> Warnings { get; } = new HashSet<WarningCode>();
        #endregion
        /// <summary>
        /// Only RemovePathCount is stored. The other counts just decide whether their warning is
        /// added, and zero or negative counts add none.
        /// </summary>
        public FcmExportReturnValue(byte[] data, int pieceCount, int removePathCount = 0, 
            int invisiblePathCount = 0, int lockPathCount = 0, int imageCount = 0, int outOfAreaCount = 0, int overlapMarkCount = 0)
        {
            
            Data = data;
            PieceCount = pieceCount;
            RemovePathCount = removePathCount;

            if (invisiblePathCount > 0)
            {
                AddWarningCode(WarningCode.WarS01);
            }

            if (lockPathCount > 0)
            {
                AddWarningCode(WarningCode.WarS02);
            }

            if (RemovePathCount > 0)
            {
                AddWarningCode(WarningCode.WarS03);
            }
            
            if (imageCount > 0)
            {
                AddWarningCode(WarningCode.WarS04);
            }
            
            if (outOfAreaCount > 0)
            {
                AddWarningCode(WarningCode.WarS05);
            }

            if (overlapMarkCount > 0)
            {
                AddWarningCode(WarningCode.WarS06);
            }
        }

        public FcmExportReturnValue(ErrorCode errorCode)
        {
            PieceCount = 0;
            RemovePathCount = 0;
            Errors.Add(errorCode);
        }

        /// <summary>
        /// Recording any code, including None, makes Success false.
        /// </summary>
        public void AddErrorCode(ErrorCode errorCode)
        {
            Errors.Add(errorCode);
        }

        private void AddWarningCode(WarningCode warningCode)
        {
            Warnings.Add(warningCode);
        }

        /// <summary>
        /// Several names alias one value: E10001 and FileCannotCreate both equal ErrS01, and E10002
        /// to E10005 match ErrS02 to ErrS05. ErrS99, E02_INVALID_CANVAS_SIZE and Unknown take 6, 7
        /// and 8.
        /// </summary>
        public enum ErrorCode
        {
            None = 0, ErrS01, ErrS02, ErrS03, ErrS04, ErrS05, ErrS99,
            E02_INVALID_CANVAS_SIZE, Unknown, E10001 = ErrS01, E10002 = ErrS02, E10003 = ErrS03, E10004 = ErrS04, E10005 = ErrS05,
            FileCannotCreate = ErrS01,

            /*
            내부 파일 저장 실패  ErrS01
            FCM Mem 인식 실패 ErrS02
            FCM 인식 실패 ErrS03
            FCMG 인식 실패 ErrS04
            출력 파일 최대수량 오류 ErrS05
            기타 오류 ErrS99
            */
        }

        public enum WarningCode
        {
            WarS01, WarS02, WarS03, WarS04, WarS05, WarS06,
            /// <summary>
            /// The W-prefixed names alias WarS01 to WarS06 (values 0 to 5), and W10008 and Unknown
            /// follow as 6 and 7.
            /// </summary>
            W00001 = WarS01, W01001 = WarS02, W01002 = WarS03, W01003 = WarS04, W01004 = WarS05, W01005 = WarS06, W10008, Unknown
            /*
            숨김 패스 제외 WarS01
            잠금 패스 제외 WarS02
            삭제 예정 패스 제외 WarS03
            이미지 패스 제외 WarS04
            일부 패스 범위 조정 WarS05
            HotFix패스 추가 성공 WarS06
            */
        }
    }
}
