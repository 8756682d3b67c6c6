/*
 * Tracks whether the text of each opted-in TextBlock is being cut off, and publishes the answer in
 * the read-only attached IsTextTrimmed property for bindings and triggers. The check runs whenever
 * the attached TextBlockText changes. It also runs through a class handler registered once in the
 * static constructor, whenever any TextBlock changes size. TextBlockText exists only to trigger
 * that recheck; the check itself does not use its value.
 */
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public static class AutomaticToolTip
    {
        public static readonly DependencyProperty IsAutomaticToolTipEnabledProperty;
        public static readonly DependencyProperty TextBlockTextProperty;
        private static readonly DependencyPropertyKey IsTextTrimmedKey;

        static AutomaticToolTip()
        {
            // No change callback is registered here, so turning the flag on does not evaluate
            // anything; the first result waits for a size or TextBlockText change.
            IsAutomaticToolTipEnabledProperty = DependencyProperty.RegisterAttached(
                name: "IsAutomaticToolTipEnabled",
                propertyType: typeof(bool),
                ownerType: typeof(AutomaticToolTip),
                defaultMetadata: new FrameworkPropertyMetadata(defaultValue: false));

            TextBlockTextProperty = DependencyProperty.RegisterAttached(
                name: "TextBlockText",
                propertyType: typeof(string),
                ownerType: typeof(AutomaticToolTip),
                defaultMetadata: new UIPropertyMetadata(
                    defaultValue: string.Empty,
                    propertyChangedCallback: (sender, e) => SetIsTextTrimmedProperty(sender)));

            // The key stays private so only this class can write IsTextTrimmed; readers go through
            // GetIsTextTrimmed, which uses the key's public DependencyProperty.
            IsTextTrimmedKey = DependencyProperty.RegisterAttachedReadOnly(
                name: "IsTextTrimmed",
                propertyType: typeof(bool),
                ownerType: typeof(AutomaticToolTip),
                defaultMetadata: new PropertyMetadata(defaultValue: false));

            // This handler fires for every TextBlock in the application, including ones whose
            // SizeChanged was already marked handled; disabled blocks return after one property
            // read.
            EventManager.RegisterClassHandler(
                classType: typeof(TextBlock),
                routedEvent: TextBlock.SizeChangedEvent,
                handler: new RoutedEventHandler((sender, e) => SetIsTextTrimmedProperty(sender)),
                handledEventsToo: true);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(DependencyObject textBlock)
        {
            ArgumentNullException.ThrowIfNull(textBlock);

            return (bool)textBlock.GetValue(IsTextTrimmedKey.DependencyProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsAutomaticToolTipEnabled(DependencyObject textBlock)
        {
            ArgumentNullException.ThrowIfNull(textBlock);

            return (bool)textBlock.GetValue(IsAutomaticToolTipEnabledProperty);
        }

        public static void SetIsAutomaticToolTipEnabled(DependencyObject textBlock, bool value)
        {
            ArgumentNullException.ThrowIfNull(textBlock);

            textBlock.SetValue(IsAutomaticToolTipEnabledProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static string GetTextBlockText(DependencyObject textBlock)
        {
            ArgumentNullException.ThrowIfNull(textBlock);

            return (string)textBlock.GetValue(TextBlockTextProperty);
        }

        public static void SetTextBlockText(DependencyObject textBlock, string value)
        {
            ArgumentNullException.ThrowIfNull(textBlock);

            textBlock.SetValue(TextBlockTextProperty, value);
        }

        private static void SetIsTextTrimmed(TextBlock textBlock, bool value)
        {
            textBlock.SetValue(IsTextTrimmedKey, value);
        }

        private static void SetIsTextTrimmedProperty(object textBlockObject)
        {
            if (textBlockObject is not TextBlock textBlock || !(bool)textBlock.GetValue(IsAutomaticToolTipEnabledProperty))
            {
                return;
            }

            // When TextTrimming is None, the result is false without measuring, even if the text
            // overflows.
            SetIsTextTrimmed(textBlock, textBlock.TextTrimming != TextTrimming.None && EvaluateIsTextTrimmed(textBlock));
        }

        /// <summary>
        /// Measuring with unbounded size gives the width the full text wants; for example, a
        /// desired width of 120 against an ActualWidth of 80 returns true, while 120 against 150
        /// returns false.
        /// </summary>
        private static bool EvaluateIsTextTrimmed(TextBlock textBlock)
        {
            // Measure off-screen layout, with infinite constraints.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // Evaluate the ActualWidth against the DesiredWidth.
            return textBlock.ActualWidth < textBlock.DesiredSize.Width;
        }
    }
}
