/*
 * Shows a looping spinner of six dots that circle inside the cvaMain canvas. The IsRunning
 * dependency property starts or clears the spinner directly only once the control is loaded. The
 * Loaded and Unloaded handlers cover values set before loading and the control leaving the tree.
 * Start builds the dots and one storyboard kept in stor, which Clear stops before emptying the
 * canvas.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace CalneZa.UI
{
	/// <summary>
	/// PULoading.xaml 的交互逻辑
	/// </summary>
	public partial class PULoading : UserControl
	{

		#region ::属性及其他::
		/// <summary>
		/// When IsRunning changes before loading, nothing happens here; the Loaded handler then
		/// starts the spinner if the value is still true.
		/// </summary>
		public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register(nameof(IsRunning), typeof(bool), typeof(PULoading), new PropertyMetadata(false, (o, e) =>
			 {
				 var PULoading = o as PULoading;
				 var v = (bool)e.NewValue;

				 if (PULoading.IsLoaded)
				 {
					 if (v)
						 PULoading.Start();
					 else
						 PULoading.Clear();
				 }
			 }));
		Storyboard stor;

		public bool IsRunning
		{
			get
			{
				return (bool)GetValue(IsRunningProperty);
			}
			set
			{
				SetValue(IsRunningProperty, value);
			}
		}
		#endregion
		#region ::构造::
		public PULoading()
		{
			InitializeComponent();
			Loaded += (o, e) =>
			{
				if (IsRunning)
					Start();
			};
			// The check on IsRunning is needed because, when IsRunning went false while loaded,
			// the callback has already run Clear.
			Unloaded += (o, e) =>
			{
				if (IsRunning)
					Clear();
			};
		}
		#endregion
		#region ::方法::
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}
		internal void Start()
		{
			stor = new Storyboard()
			{
				RepeatBehavior = RepeatBehavior.Forever
			};
			// An explicit Height wins. With Height unset, ActualHeight is used. A zero
			// ActualHeight (not laid out yet) returns with no dots drawn, although stor has
			// already been created.
			double actualHeight = 0.0;
			if (double.IsNaN(Height))
			{
				if (ActualHeight == 0.0)
					return;
				actualHeight = ActualHeight;
			}
			else
				actualHeight = Height;

			// For a height of 100, each dot is 10 wide, and it travels a circle of diameter 75
			// (radius 37.5) starting at (50, 12.5).
			double r = actualHeight * 0.1;
			double diameter = actualHeight * 0.75;
			double radius = diameter / 2.0;
			for (int i = 0; i < 6; i++)
			{
				// The negative half-size margin centres each dot on its Canvas.Left/Top point.
				Ellipse path = new Ellipse
				{
					Fill = Foreground,
					Width = r,
					Height = r,
					Margin = new Thickness(-r / 2.0, -r / 2.0, 0.0, 0.0),
					Opacity = 0.0
				};
				Canvas.SetTop(path, actualHeight * 0.125);
				Canvas.SetLeft(path, actualHeight / 2.0);

				// Four half-circle arcs alternate between the top point and the bottom point of
				// the circle, giving two clockwise turns per pass. InvariantCulture keeps a dot as
				// the decimal separator so Geometry.Parse can read the numbers.
				string data = string.Format(CultureInfo.InvariantCulture,
					"M {0}, {1} A {2}, {3}, 0, 0 1, {4}, {5} A {6}, {7}, 0, 0 1, {8}, {9} A {10}, {11}, 0, 0 1, {12}, {13} A {14}, {15}, 0, 0 1, {16}, {17}",
					actualHeight / 2.0, actualHeight * 0.125, radius, radius,
					actualHeight / 2.0, diameter + actualHeight * 0.125, radius, radius,
					actualHeight / 2.0, actualHeight * 0.125, radius, radius,
					actualHeight / 2.0, diameter + actualHeight * 0.125, radius, radius,
					actualHeight / 2.0, actualHeight * 0.125);

				// Each dot starts 0.13 s after the previous one: for i=2 the begin time is
				// (2+0.6)*0.1 = 0.26 s. The dot becomes visible within 0.01 s.
				DoubleAnimation showAnimation = CreateDoubleAnimation(1.0, (i + i * 0.3) * 0.1, 0.01);
				Storyboard.SetTarget(showAnimation, path);
				Storyboard.SetTargetProperty(showAnimation, new PropertyPath("Opacity"));
				stor.Children.Add(showAnimation);

				DoubleAnimationUsingPath doubleAnimationUsingPath = CreatePathAnimation(data, (i + i * 0.3) * 0.1, 1.5, PathAnimationSource.X);
				Storyboard.SetTarget(doubleAnimationUsingPath, path);
				Storyboard.SetTargetProperty(doubleAnimationUsingPath, new PropertyPath("(Canvas.Left)"));
				stor.Children.Add(doubleAnimationUsingPath);

				DoubleAnimationUsingPath doubleAnimationUsingPath2 = CreatePathAnimation(data, (i + i * 0.3) * 0.1, 1.5, PathAnimationSource.Y);
				Storyboard.SetTarget(doubleAnimationUsingPath2, path);
				Storyboard.SetTargetProperty(doubleAnimationUsingPath2, new PropertyPath("(Canvas.Top)"));
				stor.Children.Add(doubleAnimationUsingPath2);

				// The fade-out begins at 1.05+0.1i s; for dot 0 it runs 0.5 s from 1.05 s.
				DoubleAnimation doubleAnimation = CreateDoubleAnimation(0.0, 1.05 + 0.1 * i, 0.5);
				Storyboard.SetTarget(doubleAnimation, path);
				Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("Opacity"));
				stor.Children.Add(doubleAnimation);

				cvaMain.Children.Add(path);
			}
			stor.Begin();
		}
		internal void Clear() {
			stor.Stop();
			cvaMain.Children.Clear();
		}
		private DoubleAnimation CreateDoubleAnimation(double to, double beginTime, double duration, IEasingFunction easing = null)
		{
			return new DoubleAnimation
			{
				To = to,
				BeginTime = TimeSpan.FromSeconds(beginTime),
				Duration = TimeSpan.FromSeconds(duration),
				EasingFunction = easing
			};
		}

		/// <summary>
		/// Flattening turns the arcs into line segments for the path animation. Source chooses
		/// whether it yields the X or the Y coordinate.
		/// </summary>
		private DoubleAnimationUsingPath CreatePathAnimation(string data, double beginTime, double duration, PathAnimationSource source)
		{
			return new DoubleAnimationUsingPath
			{
				BeginTime = TimeSpan.FromSeconds(beginTime),
				PathGeometry = Geometry.Parse(data).GetFlattenedPathGeometry(),
				Duration = TimeSpan.FromSeconds(duration),
				Source = source
			};
		}

		#endregion

	}
}
