using System;
using System.Diagnostics;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// 診断用のトレース出力
    /// </summary>
    public static class Diagnosis
    {
        /// <summary>診断モードのスイッチ (アプリケーション構成ファイルで有効にする)</summary>
        public static readonly BooleanSwitch DiagnosticModeSwitch = new BooleanSwitch("DiagnosticMode", "MediaSurfing2 diagnostic mode");

        /// <summary>共通のトレースソース</summary>
        public static readonly TraceSource CommonTraceSource = new TraceSource("MediaSurfing2");

        /// <summary>サムネイル読み込みのイベント ID</summary>
        public const int ThumbnailImageLoaderEventId = 1;
    }
}
