/*
 * Configures a DoubleAnimation in chained calls and starts it in its own Storyboard on a target
 * property. Each animation that completes is recorded in a weak table, so a completion handler
 * added after completion still runs. RunOn subscribes the recorder before Begin. OnComplete then
 * either calls the handler at once or subscribes it to Completed.
 */
using System;
using System.Runtime.CompilerServices;
using Noesis;

namespace NoesisExtensions
{
    /// <summary>
    /// Fluent set-up of a DoubleAnimation: timing and values, then RunOn starts it on a target's property.
    /// OnComplete fires when the animation completes, at once if it already has.
    /// </summary>
    public static class DoubleAnimationExtensions
    {
        /// <summary>
        /// Keys are held weakly, so an entry does not keep a finished animation alive. The stored
        /// object only marks that the animation has completed.
        /// </summary>
        private static readonly ConditionalWeakTable<DoubleAnimation, object> _completed = new ConditionalWeakTable<DoubleAnimation, object>();

        public static DoubleAnimation SetupTimeline(this DoubleAnimation animation, int beginTime, int duration, IEasingFunction easingFunction)
        {
            // Times are in milliseconds. For example, beginTime 200 and duration 500 start the
            // animation 0.2 s after Begin and end it 0.7 s after Begin.
            animation.BeginTime = TimeSpan.FromMilliseconds(beginTime);
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(duration));
            animation.EasingFunction = easingFunction;
            return animation;
        }

        public static DoubleAnimation SetupValues(this DoubleAnimation animation, float to)
        {
            // With no From set, the animation starts from the property's current value.
            animation.To = to;
            return animation;
        }

        public static DoubleAnimation SetupValues(this DoubleAnimation animation, float from, float to)
        {
            animation.From = from;
            animation.To = to;
            return animation;
        }

        public static DoubleAnimation RunOn(this DoubleAnimation animation, DependencyObject target, DependencyProperty property)
        {
            var storyboard = new Storyboard();
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(property));
            storyboard.Children.Add(animation);
            // GetValue adds an entry only when none exists, so repeated completions keep a single
            // entry.
            animation.Completed += (sender, args) => _completed.GetValue(animation, x => new object());
            storyboard.Begin();
            return animation;
        }

        public static DoubleAnimation OnComplete(this DoubleAnimation animation, Noesis.EventHandler onComplete)
        {
            if (_completed.TryGetValue(animation, out _))
            {
                onComplete(animation, Noesis.EventArgs.Empty);
            }
            else
            {
                animation.Completed += onComplete;
            }
            return animation;
        }

        public static DoubleAnimation OnComplete(this DoubleAnimation animation, Action onComplete)
        {
            return animation.OnComplete((sender, args) => onComplete());
        }
    }
}
