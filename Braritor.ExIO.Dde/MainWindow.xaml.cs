using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Braritor.ExIO.Dde
{
    /// <summary>
    /// DDE 연계 상태 창
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 보호 변수

        /// <summary>
        /// 뷰 모델
        /// </summary>
        private ViewModel _ViewModel;

        /// <summary>
        /// 닫기 전 정지 완료 여부
        /// </summary>
        private bool _IsStopped;

        #endregion

        #region 생성자

        /// <summary>
        /// 뷰 모델을 만들고 시작 / 정지 버튼을 연결하는 생성자
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _ViewModel = new ViewModel();
            _ViewModel.Initialize();
            this.DataContext = _ViewModel;

            // State changes on a worker thread, so WPF does not re-query CanExecute by itself. The
            // call after each await re-enables the matching button.
            StartButton.Command = new _Command<object>(async o => { await _ViewModel.Start(); CommandManager.InvalidateRequerySuggested(); }, o => _ViewModel.State == false);
            StopButton.Command = new _Command<object>(async o => { await _ViewModel.Stop(); CommandManager.InvalidateRequerySuggested(); }, o => _ViewModel.State == true);
        }

        #endregion

        #region 오버라이드 메서드

        /// <summary>
        /// 닫을 때 정지를 마친 뒤 다시 닫기
        /// </summary>
        /// <param name="e">닫기 인자</param>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // The first close is cancelled while Stop runs. _IsStopped must be set before Close,
            // or the second pass would cancel again.
            base.OnClosing(e);

            if (_IsStopped == false)
            {
                e.Cancel = true;

                await _ViewModel.Stop();

                _IsStopped = true;
                this.Close();
            }
        }

        #endregion
    }
}
