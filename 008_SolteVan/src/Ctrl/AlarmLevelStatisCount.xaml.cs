/*
 * Shows four alarm-level counts as dependency properties, and each level has its own storyboard
 * that runs while its count is above zero. A change to any count goes through its static property
 * callback to the instance ShowFadeStoryBoard. That method starts or stops the level's storyboard
 * and switches the level's border cursor between Hand and Arrow. A left-button press on a border
 * whose Tag holds a level number raises AlarmClick with that level and its current count, but only
 * when the count is positive.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    public partial class AlarmLevelStatisCount : UserControl
    {
        /// <summary>
        /// Listeners receive the level that was clicked and its count through AlarmLevelEventArgs.
        /// </summary>
        public delegate void AlarmClickHandler(object sender, AlarmLevelEventArgs e);
        public event AlarmClickHandler AlarmClick;
        /// <summary>
        /// Each count defaults to 0 and binds two-way by default. WPF calls the change callback
        /// only when the value really changes, so the default 0 triggers no animation.
        /// </summary>
        public static readonly DependencyProperty FirstLevelCountProperty = DependencyProperty.Register("FirstLevelCount", typeof(int), typeof(AlarmLevelStatisCount), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, FirstLevelCountPropertyChangedCallback));
        public static readonly DependencyProperty SecondLevelCountProperty = DependencyProperty.Register("SecondLevelCount", typeof(int), typeof(AlarmLevelStatisCount), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SecondLevelCountPropertyChangedCallback));
        public static readonly DependencyProperty ThreeLevelCountProperty = DependencyProperty.Register("ThreeLevelCount", typeof(int), typeof(AlarmLevelStatisCount), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ThreeLevelCountPropertyChangedCallback));
        public static readonly DependencyProperty FourLevelCountProperty = DependencyProperty.Register("FourLevelCount", typeof(int), typeof(AlarmLevelStatisCount), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, FourLevelCountPropertyChangedCallback));

        /// <summary>
        /// 一级报警数量
        /// </summary>
        public int FirstLevelCount 
        { 
            get { return (int)GetValue(FirstLevelCountProperty); } 
            set { SetValue(FirstLevelCountProperty, value); } 
        }
        /// <summary>
        /// 二级报警数量
        /// </summary>
        public int SecondLevelCount
        {
            get { return (int)GetValue(SecondLevelCountProperty); }
            set { SetValue(SecondLevelCountProperty, value); }
        }
        /// <summary>
        /// 三级报警数量
        /// </summary>
        public int ThreeLevelCount
        {
            get { return (int)GetValue(ThreeLevelCountProperty); }
            set { SetValue(ThreeLevelCountProperty, value); }
        }
        /// <summary>
        /// 四级报警数量
        /// </summary>
        public int FourLevelCount
        {
            get { return (int)GetValue(FourLevelCountProperty); }
            set { SetValue(FourLevelCountProperty, value); }
        }

        /// <summary>
        /// InitStoryBoard must follow InitializeComponent, because the storyboards are found as
        /// resources that the XAML loads.
        /// </summary>
        public AlarmLevelStatisCount()
        {
            InitializeComponent();
            InitStoryBoard();
        }

        /// <summary>
        /// Uses the original source rather than the sender, so the press must land directly on a
        /// Border. Its Tag is read as the level.
        /// </summary>
        private void Grid_BorderPreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Border border = e.OriginalSource as Border;
            if (border != null && border.Tag != null)
            {
                // A Tag outside 1 to 4 matches no case and leaves the count at 0, so no event is
                // raised for it.
                int level = Convert.ToInt32(border.Tag.ToString());
                int alarmCount = 0;
                switch (level)
                {
                    case 1:
                        alarmCount = FirstLevelCount;
                        break;
                    case 2:
                        alarmCount = SecondLevelCount;
                        break;
                    case 3:
                        alarmCount = ThreeLevelCount;
                        break;
                    case 4:
                        alarmCount = FourLevelCount;
                        break;
                }
                // Levels with no alarms do not raise the event. This matches the Arrow cursor
                // those borders show.
                if (alarmCount > 0 && AlarmClick != null)
                {
                    AlarmClick(this, new AlarmLevelEventArgs(level, alarmCount));
                }
            }
        }

        private void Grid_BorderMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
        }
       
        /// <summary>
        /// 循环效果
        /// </summary>
        #region 循环效果

        void InitStoryBoard()
        {
            // FindResource throws when a key is missing, so the null check only catches a resource
            // that is not a Storyboard. If the first one fails that check, the dictionary stays
            // empty.
            dicStoryBoard = new Dictionary<int, AlarmLevelStoryBoard>();
            Storyboard storyboard = FindResource("firstLevelStoryboard") as Storyboard;
            if (storyboard != null)
            {
                dicStoryBoard[1] = new AlarmLevelStoryBoard(1, storyboard);

                storyboard = FindResource("secondLevelStoryboard") as Storyboard;
                dicStoryBoard[2] = new AlarmLevelStoryBoard(2, storyboard);

                storyboard = FindResource("threeLevelStoryboard") as Storyboard;
                dicStoryBoard[3] = new AlarmLevelStoryBoard(3, storyboard);

                storyboard = FindResource("fourLevelStoryboard") as Storyboard;
                dicStoryBoard[4] = new AlarmLevelStoryBoard(4, storyboard);
            }
        }
        /// <summary>
        /// Maps level 1 to 4 to its storyboard and its open flag. Only InitStoryBoard fills it.
        /// </summary>
        Dictionary<int, AlarmLevelStoryBoard> dicStoryBoard;
        public void ShowFadeStoryBoard(int level,int alarmCount)
        {
            // An unknown level, or an empty dictionary, makes this indexer throw
            // KeyNotFoundException.
            AlarmLevelStoryBoard alarmLevelStoryBoard = dicStoryBoard[level];
            // The IsOpen flag keeps start and stop from repeating. A change from 3 to 5 leaves the
            // running storyboard alone, 5 to 0 stops it, and 0 to 2 starts it. A negative count
            // matches neither branch and leaves the state unchanged.
            if (alarmCount > 0 && alarmLevelStoryBoard.IsOpen == false)
            {
                alarmLevelStoryBoard.Storyboard.Begin();
                SetAlarmLevelCursorState(level, alarmCount);
                alarmLevelStoryBoard.IsOpen = true;
            }
            else if (alarmCount == 0 && alarmLevelStoryBoard.IsOpen)
            {
                alarmLevelStoryBoard.Storyboard.Stop();
                SetAlarmLevelCursorState(level, alarmCount);
                alarmLevelStoryBoard.IsOpen = false; 
            }
        }
        /// <summary>
        /// Hand signals a clickable level with alarms, and Arrow signals an empty one. The level
        /// picks which of the four borders is updated.
        /// </summary>
        private void SetAlarmLevelCursorState(int level, int alarmCount)
        {
            Cursor alarmLevelCursor = Cursors.Arrow;
            if (alarmCount > 0)
            {
                alarmLevelCursor = Cursors.Hand;
            }
            switch (level)
            {
                case 1:
                    brdFirstLevel.Cursor = alarmLevelCursor;
                    break;
                case 2:
                    brdSecondLevel.Cursor = alarmLevelCursor;
                    break;

                case 3:
                    brdThreeLevel.Cursor = alarmLevelCursor;
                    break;
                case 4:
                    brdFourLevel.Cursor = alarmLevelCursor;
                    break;
            }
        }
        /// <summary>
        /// The four callbacks differ only in the level number they pass on.
        /// </summary>
        private static void FirstLevelCountPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            ShowFadeStoryBoard(1, dObj, e);
        }
        private static void SecondLevelCountPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            ShowFadeStoryBoard(2, dObj, e);
        }

        private static void ThreeLevelCountPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            ShowFadeStoryBoard(3, dObj, e);
        }
        private static void FourLevelCountPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            ShowFadeStoryBoard(4, dObj, e);
        }
        /// <summary>
        /// The static callback gets only the DependencyObject, so it casts back to the control. It
        /// converts the new value to int before calling the instance method.
        /// </summary>
        private static void ShowFadeStoryBoard(int level, DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            AlarmLevelStatisCount control = dObj as AlarmLevelStatisCount;
            if (control != null)
            {
                control.ShowFadeStoryBoard(level, Convert.ToInt32(e.NewValue));
            }
        }
        #endregion

    }

    /// <summary>
    /// Pairs a level with its storyboard and records whether that storyboard is running.
    /// </summary>
    public class AlarmLevelStoryBoard
    {
        public int AlarmLevel { get; set; }
        public Storyboard Storyboard { get; set; }
        public bool IsOpen { get; set; }
        public AlarmLevelStoryBoard(int alarmLevel, Storyboard storyboard)
        {
            AlarmLevel = alarmLevel;
            Storyboard = storyboard;
        }
    }

    /// <summary>
    /// Carries the clicked level and the alarm count it had at the moment of the click.
    /// </summary>
    public class AlarmLevelEventArgs:System.EventArgs
    {
        public int AlarmLevel { get; set; }
        public int AlarmCount { get; set; }
        public AlarmLevelEventArgs(int alarmLevel,int alarmCount)
        {
            AlarmLevel = alarmLevel;
            AlarmCount = alarmCount;
        }
    }
}
