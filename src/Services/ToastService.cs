/*
 * Raises OnShow for each toast and OnHide once a single-shot timer elapses. Showing another toast
 * first restarts the countdown with the new duration. For example, a 5000 ms toast followed 2000
 * ms later by a 3000 ms one hides 3000 ms after the second call.
 */
namespace TorbeLia.Services
{
    public class ToastService : IDisposable
    {
        private System.Timers.Timer? _countDownTimer;
     
        public event Action<string, ToastLevelEnum, int>? OnShow;
        public event Action? OnHide;
        
        public void ShowToast(string message, ToastLevelEnum level, int duration = 5000)
        {
            OnShow?.Invoke(message, level, duration);
            StartCountdown(duration);
        }
        
        public void Dispose()
        {
            _countDownTimer?.Dispose();
        }
        
        private void StartCountdown(int duration)
        {
            SetCountdown(duration);

            if (_countDownTimer!.Enabled)
            {
                _countDownTimer.Stop();
                _countDownTimer.Start();
                return;
            }

            _countDownTimer.Start();
        }

        private void SetCountdown(int duration)
        {
            if (_countDownTimer is not null)
            {
                _countDownTimer.Interval = duration;
                return;
            }

            _countDownTimer = new System.Timers.Timer
            {
                Interval = duration, AutoReset = false
            };

            // Elapsed fires on a thread-pool thread, so OnHide subscribers that update the UI need
            // to marshal to their own context.
            _countDownTimer.Elapsed += this.HideToast;
        }

        private void HideToast(Object? source, System.Timers.ElapsedEventArgs args)
        {
            OnHide?.Invoke();
        }
    }
}
