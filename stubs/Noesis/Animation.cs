// Stand-in for NoesisGUI (the UI library is not available here): storyboards and animations without time.
// Storyboard.Begin sets each animation's final value on its target at once and raises Completed;
// Pause/Resume/Stop do nothing. Easing functions only hold their settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Noesis
{
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
        public static Duration Parse(string s) => new Duration(TimeSpan.Parse(s, CultureInfo.InvariantCulture));
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) => new KeyTime { TimeSpan = timeSpan };
        public static KeyTime Parse(string s) => FromTimeSpan(TimeSpan.Parse(s, CultureInfo.InvariantCulture));
    }

    public interface IEasingFunction { }

    public abstract class EasingFunctionBase : Animatable, IEasingFunction
    {
        public EasingMode EasingMode { get; set; } = EasingMode.EaseOut;
    }

    public class PowerEase : EasingFunctionBase { }
    public class CubicEase : EasingFunctionBase { }
    public class QuinticEase : EasingFunctionBase { }

    /// <summary>A path to a property: a DependencyProperty, or a string like "Opacity" or "(UIElement.RenderTransform).(TranslateTransform.X)".</summary>
    public class PropertyPath
    {
        public PropertyPath(object parameter) { Path = parameter as string; Property = parameter as DependencyProperty; }
        public string Path { get; }
        internal DependencyProperty Property { get; }
    }

    public abstract class Timeline : Animatable
    {
        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;
        public event EventHandler Completed;

        internal void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        /// <summary>The value the animation ends with, given the target's current value (UnsetValue: leave it).</summary>
        internal virtual object FinalValue(object current) => DependencyProperty.UnsetValue;
    }

    public abstract class AnimationTimeline : Timeline { }

    public class DoubleAnimation : AnimationTimeline
    {
        public float? From { get; set; }
        public float? To { get; set; }
        public float? By { get; set; }
        public IEasingFunction EasingFunction { get; set; }

        internal override object FinalValue(object current)
        {
            if (To.HasValue) return To.Value;
            if (By.HasValue) return (From ?? Convert.ToSingle(current ?? 0f)) + By.Value;
            return DependencyProperty.UnsetValue;
        }
    }

    public abstract class KeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public object Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : KeyFrame { }

    public class DoubleKeyFrame : KeyFrame { }

    public class EasingDoubleKeyFrame : DoubleKeyFrame { public IEasingFunction EasingFunction { get; set; } }
    public class LinearDoubleKeyFrame : DoubleKeyFrame { }
    public class DiscreteDoubleKeyFrame : DoubleKeyFrame { }

    [ContentProperty("KeyFrames")]
    public abstract class KeyFrameAnimation : AnimationTimeline
    {
        public List<KeyFrame> KeyFrames { get; } = new List<KeyFrame>();
        internal override object FinalValue(object current)
            => KeyFrames.Count == 0 ? DependencyProperty.UnsetValue : KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).Last().Value;
    }

    public class ObjectAnimationUsingKeyFrames : KeyFrameAnimation { }
    public class DoubleAnimationUsingKeyFrames : KeyFrameAnimation { }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Storyboard));
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard));
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard));

        /// <summary>Where TargetName is looked up when Begin has no containing element (the XAML the storyboard came from).</summary>
        internal FrameworkElement NameScopeOwner;

        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTarget(DependencyObject element, DependencyObject value) => element.SetValue(TargetProperty, value);
        public static DependencyObject GetTarget(DependencyObject element) => (DependencyObject)element.GetValue(TargetProperty);
        public static void SetTargetName(DependencyObject element, string name) => element.SetValue(TargetNameProperty, name);
        public static string GetTargetName(DependencyObject element) => (string)element.GetValue(TargetNameProperty);
        public static void SetTargetProperty(DependencyObject element, PropertyPath path) => element.SetValue(TargetPropertyProperty, path);
        public static PropertyPath GetTargetProperty(DependencyObject element) => (PropertyPath)element.GetValue(TargetPropertyProperty);

        public void Begin() => Begin(null);

        public void Begin(FrameworkElement containingObject)
        {
            foreach (var child in Children.ToList())
            {
                Apply(child, containingObject, GetTarget(this), GetTargetName(this), GetTargetProperty(this));
                child.RaiseCompleted();
            }
            RaiseCompleted();
        }

        public void Pause() { }
        public void Pause(FrameworkElement containingObject) { }
        public void Resume() { }
        public void Stop() { }
        public void Stop(FrameworkElement containingObject) { }

        private void Apply(Timeline timeline, FrameworkElement containing, DependencyObject target, string targetName, PropertyPath path)
        {
            target = GetTarget(timeline) ?? target;
            targetName = GetTargetName(timeline) ?? targetName;
            path = GetTargetProperty(timeline) ?? path;
            if (GetTarget(timeline) == null && targetName != null)
            {
                var scope = containing ?? NameScopeOwner;
                target = scope?.FindName(targetName) as DependencyObject
                    ?? throw new InvalidOperationException("Storyboard target '" + targetName + "' not found");
            }
            if (timeline is Storyboard inner)
            {
                foreach (var child in inner.Children) inner.Apply(child, containing, target, targetName, path);
                return;
            }
            if (target == null || path == null) return;
            SetPath(target, path, timeline);
        }

        private static void SetPath(object target, PropertyPath path, Timeline timeline)
        {
            var steps = path.Property != null ? new List<string> { path.Property.OwnerType.Name + "." + path.Property.Name } : Steps(path.Path);
            for (int i = 0; i < steps.Count && target != null; i++)
            {
                int dot = steps[i].LastIndexOf('.');
                var name = steps[i].Substring(dot + 1);
                var owner = dot < 0 ? target.GetType() : typeof(Storyboard).Assembly.GetType("Noesis." + steps[i].Substring(0, dot)) ?? target.GetType();
                var dp = path.Property ?? Xaml.FindProperty(owner, name);
                var clr = Xaml.Prop(target.GetType(), name);
                if (dp == null && clr == null) return;
                var current = dp != null && target is DependencyObject d ? d.GetValue(dp) : clr.GetValue(target);
                if (i < steps.Count - 1)
                {
                    target = current;
                    continue;
                }
                var value = timeline.FinalValue(current);
                if (value == DependencyProperty.UnsetValue) return;
                if (dp != null && target is DependencyObject dobj) dobj.SetValue(dp, Xaml.ConvertValue(value, dp.PropertyType));
                else clr.SetValue(target, Xaml.ConvertValue(value, clr.PropertyType));
            }
        }

        // "(UIElement.RenderTransform).(TranslateTransform.X)" -> ["UIElement.RenderTransform", "TranslateTransform.X"]; "Margin" -> ["Margin"]
        private static List<string> Steps(string path)
        {
            var steps = new List<string>();
            for (int i = 0; i < path.Length;)
            {
                if (path[i] == '.') { i++; continue; }
                int end = path[i] == '(' ? path.IndexOf(')', i) : path.IndexOf('.', i);
                if (end < 0) end = path.Length;
                steps.Add(path.Substring(i, end - i).Trim('(', ')'));
                i = end + 1;
            }
            return steps;
        }
    }
}
