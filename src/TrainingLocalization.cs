/*
 * Holds every interface string as a row of translations per UiText key and turns a language and
 * key into display text. Text picks a column by the language's enum value and falls back to the
 * English column for out-of-range values. Format fills the placeholders in that text using the
 * invariant culture. Options maps an ordered key array to labels. The public ordered arrays give
 * menus their option order and give results rows their region order.
 */
using System.Globalization;

namespace AimTraining
{
    /// <summary>Localization catalogue used by the training HUD, menus, and result panel.</summary>
    public static class TrainingLocalization
    {
        /// <summary>Native language names are intentionally identical in every interface language.</summary>
        public static readonly string[] LanguageNames = { "中文", "日本語", "한국어", "English" };
        /// <summary>Ordered settings tabs.</summary>
        public static readonly UiText[] Tabs =
        {
            UiText.General, UiText.Controls, UiText.Targets, UiText.Appearance
        };
        /// <summary>Ordered background choices.</summary>
        public static readonly UiText[] Backgrounds =
        {
            UiText.Indoor, UiText.Desert, UiText.Rainforest
        };
        /// <summary>Ordered crosshair styles.</summary>
        public static readonly UiText[] CrosshairStyles =
        {
            UiText.Cross, UiText.Dot, UiText.GappedCross, UiText.Circle
        };
        /// <summary>Ordered palette names.</summary>
        public static readonly UiText[] Colors =
        {
            UiText.Red, UiText.Orange, UiText.Yellow, UiText.Green,
            UiText.Cyan, UiText.Blue, UiText.Pink, UiText.White
        };
        /// <summary>Ordered room-color names.</summary>
        public static readonly UiText[] WallColors =
        {
            UiText.Slate, UiText.White, UiText.Charcoal, UiText.Sand,
            UiText.Blue, UiText.Green, UiText.Purple, UiText.Brown
        };
        /// <summary>Ordered target-region names.</summary>
        public static readonly UiText[] Regions =
        {
            UiText.Center, UiText.Upper, UiText.Lower, UiText.Left, UiText.Right
        };

        /// <summary>
        /// Each row lists its translations in the same order as LanguageNames: Chinese, Japanese,
        /// Korean, English. Text picks a column by the numeric GameLanguage value, so that enum
        /// must follow the same order. Placeholders such as {0:F2} are filled by Format, and every
        /// translation in a row must use the same argument positions. A row may leave out a
        /// placeholder that another translation of the same row uses, since string.Format ignores
        /// unused arguments. Colors and WallColors share White, Blue and Green, so those entries
        /// read the same in both lists.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<UiText, string[]> Rows =
            new System.Collections.Generic.Dictionary<UiText, string[]>
        {
            { UiText.Settings, new[] { "设置", "設定", "설정", "SETTINGS" } },
            { UiText.General, new[] { "通用", "一般", "일반", "General" } },
            { UiText.Controls, new[] { "控制", "操作", "조작", "Controls" } },
            { UiText.Targets, new[] { "靶球", "ターゲット", "표적", "Targets" } },
            { UiText.Appearance, new[] { "外观", "表示", "외형", "Appearance" } },
            { UiText.RestoreDefaults, new[] { "恢复默认", "初期設定に戻す", "기본값 복원", "Restore defaults" } },
            { UiText.Back, new[] { "返回", "戻る", "뒤로", "Back" } },
            { UiText.Language, new[] { "界面语言", "表示言語", "표시 언어", "Interface language" } },
            { UiText.LanguageHint, new[] { "立即切换界面语言，并自动保存。",
                "言語はすぐに切り替わり、自動保存されます。", "언어가 즉시 변경되고 자동으로 저장됩니다.",
                "Language changes immediately and is saved automatically." } },
            { UiText.MouseSensitivity, new[] { "鼠标灵敏度：{0:F2}x", "マウス感度：{0:F2}x",
                "마우스 감도: {0:F2}x", "Mouse sensitivity: {0:F2}x" } },
            { UiText.SlowerFaster, new[] { "数值越低越慢，越高越快", "小さいほど遅く、大きいほど速くなります",
                "낮을수록 느리게, 높을수록 빠르게 조준합니다", "Lower = slower aiming       Higher = faster aiming" } },
            { UiText.AppliedSaved, new[] { "立即生效，下次启动保留设置。", "すぐに反映され、次回起動時にも保持されます。",
                "즉시 적용되며 다음 실행에도 유지됩니다.", "Applies immediately. Saved for your next session." } },
            { UiText.SensitivityRange, new[] { "范围：0.01–10　默认：{0:F2}x", "範囲：0.01–10　初期値：{0:F2}x",
                "범위: 0.01–10   기본값: {0:F2}x", "Range: 0.01–10     Default: {0:F2}x" } },
            { UiText.BallColor, new[] { "球的颜色", "ボールの色", "공 색상", "Ball color" } },
            { UiText.Glow, new[] { "靶球发光", "ボールを発光させる", "표적 발광", "Glow (self illumination)" } },
            { UiText.SimultaneousBalls, new[] { "同时出现的球：{0}", "同時に出現するボール：{0}",
                "동시에 나타나는 공: {0}", "Simultaneous balls: {0}" } },
            { UiText.BallsRange, new[] { "范围：1–16　默认：1 个，不发光", "範囲：1–16　初期値：1個、発光なし",
                "범위: 1–16   기본값: 1개, 발광 꺼짐", "Range: 1–16     Default: 1, no glow" } },
            { UiText.CrosshairColor, new[] { "准星颜色", "照準の色", "조준점 색상", "Crosshair color" } },
            { UiText.WallColor, new[] { "背景墙颜色（室内）", "壁の色（室内）", "배경 벽 색상 (실내)", "Background wall color (Indoor)" } },
            { UiText.CrosshairSize, new[] { "准星大小：{0:F0}", "照準のサイズ：{0:F0}", "조준점 크기: {0:F0}", "Crosshair size: {0:F0}" } },
            { UiText.Cross, new[] { "十字", "十字", "십자", "Cross" } },
            { UiText.Dot, new[] { "圆点", "点", "점", "Dot" } },
            { UiText.GappedCross, new[] { "空心十字", "中央が空いた十字", "분리 십자", "Gapped cross" } },
            { UiText.Circle, new[] { "圆环", "円", "원", "Circle" } },
            { UiText.Red, new[] { "红", "赤", "빨강", "Red" } }, { UiText.Orange, new[] { "橙", "橙", "주황", "Orange" } },
            { UiText.Yellow, new[] { "黄", "黄", "노랑", "Yellow" } },
            { UiText.Green, new[] { "绿", "緑", "초록", "Green" } }, { UiText.Cyan, new[] { "青", "水色", "청록", "Cyan" } },
            { UiText.Blue, new[] { "蓝", "青", "파랑", "Blue" } }, { UiText.Pink, new[] { "粉", "ピンク", "분홍", "Pink" } },
            { UiText.White, new[] { "白", "白", "흰색", "White" } },
            { UiText.Slate, new[] { "蓝灰", "青灰", "청회색", "Slate" } },
            { UiText.Charcoal, new[] { "深灰", "濃い灰色", "짙은 회색", "Charcoal" } },
            { UiText.Sand, new[] { "沙色", "砂色", "모래색", "Sand" } },
            { UiText.Purple, new[] { "紫", "紫", "보라", "Purple" } },
            { UiText.Brown, new[] { "棕", "茶", "갈색", "Brown" } },
            { UiText.Indoor, new[] { "室内", "室内", "실내", "Indoor" } },
            { UiText.Desert, new[] { "沙漠", "砂漠", "사막", "Desert" } },
            { UiText.Rainforest, new[] { "雨林", "熱帯雨林", "열대우림", "Rainforest" } },
            { UiText.Background, new[] { "训练背景", "背景", "훈련 배경", "Background" } },
            { UiText.ReadyTitle, new[] { "瞄准训练", "エイムトレーニング", "조준 훈련", "AIM TRAINING" } },
            { UiText.PausedTitle, new[] { "训练已暂停", "トレーニングを一時停止", "훈련 일시 정지", "TRAINING PAUSED" } },
            { UiText.ResultsTitle, new[] { "训练成绩", "トレーニング結果", "훈련 결과", "TRAINING RESULTS" } },
            { UiText.Instructions, new[] { "请选择训练背景。\n移动鼠标瞄准，左键射击。\n训练时长：{0:F2} 秒。",
                "背景を選んでください。\nマウスで照準、左クリックで射撃。\nトレーニング時間：{0:F2} 秒。",
                "훈련 배경을 선택하세요.\n마우스로 조준하고 왼쪽 클릭으로 사격하세요.\n훈련 시간: {0:F2}초.",
                "Choose your training background.\nAim with the mouse. Left click to shoot.\nTraining duration: {0:F2} seconds." } },
            { UiText.Start, new[] { "开始", "開始", "시작", "Start" } },
            { UiText.Resume, new[] { "继续训练", "再開", "계속", "Resume" } },
            { UiText.TrainAgain, new[] { "再次训练（{0:F2} 秒）", "もう一度（{0:F2} 秒）", "다시 훈련 ({0:F2}초)", "Train again ({0:F2} seconds)" } },
            { UiText.HudStats, new[] { "时间 {0:F2}s　命中 {1}　未命中 {2}　命中率 {3:F1}%　反应 {4:F2}s　得分 {5}",
                "残り {0:F2}s　命中 {1}　ミス {2}　命中率 {3:F1}%　反応 {4:F2}s　スコア {5}",
                "시간 {0:F2}s   명중 {1}   빗나감 {2}   명중률 {3:F1}%   반응 {4:F2}s   점수 {5}",
                "Time {0:F2}s   Hits {1}   Misses {2}   Acc {3:F1}%   Avg {4:F2}s   Score {5}" } },
            { UiText.HudHints, new[] { "{0}　靶球：{1}　左键射击　Esc 暂停 / 设置", "{0}　ボール：{1}　左クリック：射撃　Esc：一時停止 / 設定",
                "{0}   공: {1}   왼쪽 클릭: 사격   Esc: 일시 정지 / 설정",
                "{0}   Balls: {1}   Left click: shoot   Esc: pause / settings" } },
            { UiText.SummaryStats, new[] { "总射击数：{0}\n命中：{1}\n未命中：{2}\n命中率：{3:F1}%\n平均反应：{4:F2}s\n得分：{5}",
                "射撃数：{0}\n命中：{1}\nミス：{2}\n命中率：{3:F1}%\n平均反応：{4:F2}s\nスコア：{5}",
                "총 발사 수: {0}\n명중: {1}\n빗나감: {2}\n명중률: {3:F1}%\n평균 반응: {4:F2}s\n점수: {5}",
                "Shots: {0}\nHits: {1}\nMisses: {2}\nAccuracy: {3:F1}%\nAverage reaction: {4:F2}s\nScore: {5}" } },
            { UiText.HitLocation, new[] { "命中部位", "命中部位", "명중 부위", "Hit location" } },
            { UiText.HitsHeader, new[] { "次数", "回数", "횟수", "Hits" } },
            { UiText.PercentHeader, new[] { "命中占比", "命中の割合", "명중 비율", "% of hits" } },
            { UiText.Center, new[] { "中心", "中心", "중심", "Center" } },
            { UiText.Upper, new[] { "上部", "上部", "위쪽", "Upper" } },
            { UiText.Lower, new[] { "下部", "下部", "아래쪽", "Lower" } },
            { UiText.Left, new[] { "左部", "左側", "왼쪽", "Left" } },
            { UiText.Right, new[] { "右部", "右側", "오른쪽", "Right" } },
            { UiText.RegionNote, new[] { "中心：半径35%以内。未命中不计入占比。", "中心は半径の35%以内。ミスは割合から除外。",
                "중심: 반지름의 35% 이내. 빗나간 탄은 비율에서 제외.", "Center: inner 35% of radius. Misses excluded." } },
            { UiText.TrainingDuration, new[] { "训练时长：{0:F2} 秒", "トレーニング時間：{0:F2} 秒", "훈련 시간: {0:F2}초", "Training duration: {0:F2} seconds" } },
            { UiText.DurationRange, new[] { "范围：15.00–300.00 秒　默认：60.00 秒", "範囲：15.00–300.00 秒　初期値：60.00 秒",
                "범위: 15.00–300.00초   기본값: 60.00초", "Range: 15.00–300.00 seconds. Default: 60.00." } },
            { UiText.DurationNextRound, new[] { "自动保存，下次训练生效。开始前倒计时 3.00 秒。", "自動保存、次の練習に適用。開始前に3.00秒のカウントダウン。",
                "자동 저장, 다음 훈련에 적용. 시작 전 3.00초 카운트다운.", "Saved for your next training. Preparation countdown: 3.00 seconds." } },
            { UiText.Apply, new[] { "应用时长", "時間を適用", "시간 적용", "Apply duration" } },
            { UiText.EnterValidDuration, new[] { "请输入有效秒数，例如 60.00。", "有効な秒数を入力してください。例：60.00。",
                "유효한 초 값을 입력하세요. 예: 60.00.", "Enter a valid duration, for example 60.00." } },
            { UiText.GetReady, new[] { "准备开始", "準備してください", "준비하세요", "Get ready" } },
            { UiText.CountdownSeconds, new[] { "{0:F2} 秒", "{0:F2} 秒", "{0:F2}초", "{0:F2}s" } },
            { UiText.CancelCountdown, new[] { "Esc 取消倒计时", "Esc：カウントダウンを中止", "Esc: 카운트다운 취소", "Esc: cancel countdown" } },
            { UiText.BallBrightness, new[] { "球的亮度：{0:F0}%（10–200%）", "ボールの明るさ：{0:F0}%（10–200%）",
                "공 밝기: {0:F0}% (10–200%)", "Ball brightness: {0:F0}% (10–200%)" } },
            { UiText.ApplySensitivity, new[] { "应用速度", "感度を適用", "감도 적용", "Apply speed" } },
            { UiText.EnterValidSensitivity, new[] { "请输入有效数字，例如 1.00。", "有効な数値を入力してください。例：1.00。",
                "유효한 숫자를 입력하세요. 예: 1.00.", "Enter a valid number, for example 1.00." } },
            { UiText.ManualSensitivityHint, new[] { "可拖动滑块，或输入数字后点击应用 / 按 Enter。",
                "スライダーで調整、または数値を入力して適用 / Enter。", "슬라이더로 조절하거나 숫자 입력 후 적용 / Enter.",
                "Drag the slider, or enter a number and apply / press Enter." } },
            { UiText.OutdoorTime, new[] { "{0}时间：{1}（0–23 时）", "{0}の時刻：{1}（0–23時）", "{0} 시간: {1} (0–23시)", "{0} time: {1} (0–23 h)" } }
        };

        /// <summary>
        /// Returns one translated string for a key; for a key with no row it returns the enum name
        /// instead of throwing.
        /// </summary>
        public static string Text(GameLanguage language, UiText key)
        {
            // Languages below zero or above English fall back to the English column; casting the
            // value 7 gives the English text.
            int index = (int)language;
            if (index < 0 || index > (int)GameLanguage.English) index = (int)GameLanguage.English;
            string[] row;
            // The row must hold at least (int)GameLanguage.English + 1 entries, otherwise indexing
            // past its end throws.
            return Rows.TryGetValue(key, out row) ? row[index] : key.ToString();
        }

        /// <summary>
        /// Fills a translated template with args, which must match the placeholders in that row.
        /// </summary>
        public static string Format(GameLanguage language, UiText key, params object[] args)
        {
            // The invariant culture keeps decimal points as dots, so the English MouseSensitivity
            // row with 1.5 gives "Mouse sensitivity: 1.50x" on any system locale.
            return string.Format(CultureInfo.InvariantCulture, Text(language, key), args);
        }

        /// <summary>
        /// Produces labels in the same order as keys, so an index chosen from the labels also
        /// indexes the key array.
        /// </summary>
        public static string[] Options(GameLanguage language, UiText[] keys)
        {
            // The result is a new array with one label per key; for an empty key array it is
            // empty.
            return System.Array.ConvertAll(keys, key => Text(language, key));
        }
    }
}
