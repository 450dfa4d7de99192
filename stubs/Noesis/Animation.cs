// Stand-in for NoesisGUI (the UI library is not available here): storyboards and animations without time.
// Storyboard.Begin completes the storyboard on the next frame (as NoesisGUI completes it on a later frame): then each
// animation's final value is set on its target (Storyboard.Target, or Storyboard.TargetName in the name scope of the
// XAML that holds the storyboard) and Completed raised. Pause does nothing. Easing functions only hold their settings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace Noesis
{
    public enum EasingMode { EaseOut, EaseIn }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
    }

    public interface IEasingFunction { }

    public abstract class EasingFunctionBase : Animatable, IEasingFunction
    {
        public EasingMode EasingMode { get; set; } = EasingMode.EaseOut;
    }

    public class PowerEase : EasingFunctionBase { }
    public class CubicEase : EasingFunctionBase { }
    public class QuinticEase : EasingFunctionBase { }

    /// <summary>A path to a property: a DependencyProperty, or its name as XAML gives it (Opacity, (UIElement.Visibility)).</summary>
    public class PropertyPath
    {
        public PropertyPath(object parameter) { Property = parameter as DependencyProperty; Path = parameter as string; }
        internal DependencyProperty Property { get; }
        internal string Path { get; }

        internal DependencyProperty On(DependencyObject target) => Property ?? Xaml.FindProperty(target.GetType(), Path.Trim('(', ')').Split('.').Last());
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

    /// <summary>Ends with the value of its last key frame (there is no time here).</summary>
    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : AnimationTimeline
    {
        public List<DiscreteObjectKeyFrame> KeyFrames { get; } = new List<DiscreteObjectKeyFrame>();

        internal override object FinalValue(object current) => KeyFrames.Count == 0 ? DependencyProperty.UnsetValue : KeyFrames.Last().Value;
    }

    public class DiscreteObjectKeyFrame : Animatable
    {
        public object Value { get; set; }
    }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Storyboard));
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard));
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard));

        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTarget(DependencyObject element, DependencyObject value) => element.SetValue(TargetProperty, value);
        public static DependencyObject GetTarget(DependencyObject element) => (DependencyObject)element.GetValue(TargetProperty);
        public static void SetTargetProperty(DependencyObject element, PropertyPath path) => element.SetValue(TargetPropertyProperty, path);
        public static PropertyPath GetTargetProperty(DependencyObject element) => (PropertyPath)element.GetValue(TargetPropertyProperty);
        public static void SetTargetName(DependencyObject element, string name) => element.SetValue(TargetNameProperty, name);
        public static string GetTargetName(DependencyObject element) => (string)element.GetValue(TargetNameProperty);

        /// <summary>The names of the XAML the storyboard was read from, where Storyboard.TargetName is looked up.</summary>
        internal Dictionary<string, object> NameScope;

        Action _tick;

        public void Begin()
        {
            if (_tick == null) _tick = Complete;
            Runner.Tickers.Remove(_tick); //begun again: completes once, after storyboards begun before it
            Runner.Tickers.Add(_tick);
        }

        void Complete()
        {
            Runner.Tickers.Remove(_tick);
            foreach (var child in Children.ToList())
            {
                object named = null;
                NameScope?.TryGetValue(GetTargetName(child) ?? GetTargetName(this) ?? "", out named);
                var target = GetTarget(child) ?? GetTarget(this) ?? named as DependencyObject;
                var property = target == null ? null : (GetTargetProperty(child) ?? GetTargetProperty(this))?.On(target);
                var value = property == null ? DependencyProperty.UnsetValue : child.FinalValue(target.GetValue(property));
                if (value != DependencyProperty.UnsetValue) target.SetValue(property, Xaml.ConvertValue(value, property.PropertyType));
                child.RaiseCompleted();
            }
            RaiseCompleted();
        }

        public void Pause() { }
    }
}
