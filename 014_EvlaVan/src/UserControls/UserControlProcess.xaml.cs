/*
 * Draws a circular progress ring by turning a fraction into a clockwise arc. Setting CurrentValue1
 * calls SetValue, which works out the arc's end point and replaces the Data of myCycleProcessBar1
 * with a new PathGeometry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaVan.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlProcess.xaml
    /// </summary>
    public partial class UserControlProcess : UserControl
    {
        public UserControlProcess()
        {
            InitializeComponent();
        }

        public double CurrentValue1
        {
                      set
            {
                this.SetValue(value);
            }
        }

        /// <summary>
        /// The value is a fraction, not a percentage: 0.25 gives a quarter ring and 1 gives a full
        /// one. The circle's centre is (17, 17), which equals lineWidth + radius, so the arc starts
        /// at the top (17, 3).
        /// </summary>
        private void SetValue(double percentValue)
        {
            double angle = 0;

            //设置一些初始量，半径，圆弧的粗度，圆心坐标
            double radius = 14;
            double lineWidth = 3;
            double centerx = 17, centery = 17;
            double lastX = 0;
            double lastY = 0;


            // The ring is split by quadrant. In each branch the angle is turned into radians
            // measured from the nearest axis, and the end point is placed on the circle of radius
            // 14.
            angle = percentValue * 360;//算出当前的角度
            //取得对应的坐标点
            var isRightFlag = false;//取得圆弧的较大、较小弧标记
            // Example: 0.25 gives 90 degrees and a radian of 0, so the end point is x = 17 + 14 =
            // 31 and y = 3 + 14 - 0 = 17, which is the rightmost point of the circle.
            if (angle <= 90)
            {
                var radian = (90 - angle) * Math.PI / 180;//角度化弧度
                lastX = centerx + Math.Cos(radian) * radius;
                lastY = lineWidth + radius - Math.Sin(radian) * radius;
            }
            else if (angle <= 180)
            {
                var radian = (angle - 90) * Math.PI / 180;
                lastX = centerx + Math.Cos(radian) * radius;
                lastY = lineWidth + radius + Math.Sin(radian) * radius;
            }
            else if (angle <= 270)
            {
                // Beyond 180 degrees the large-arc flag is set. Without it, WPF would draw the
                // shorter arc between the same two points.
                isRightFlag = true;
                var radian = (angle - 180) * Math.PI / 180;
                lastX = centerx - Math.Sin(radian) * radius;
                lastY = lineWidth + radius + Math.Cos(radian) * radius;
            }
            else if (angle < 360)
            {
                isRightFlag = true;
                var radian = (angle - 270) * Math.PI / 180;
                lastX = centerx - Math.Cos(radian) * radius;
                lastY = lineWidth + radius - Math.Sin(radian) * radius;
            }
            else
            {
                // Any angle of 360 or more ends 0.001 left of the start point. An arc whose start
                // and end points coincide would draw nothing.
                isRightFlag = true;
                lastX = centerx - 0.001;
                lastY = lineWidth;
            }

            var to = new System.Windows.Point(lastX, lastY);

            var size = new System.Windows.Size(radius, radius);
            var direction = SweepDirection.Clockwise;
            // The radius is used for both axes, so the arc is circular. The arc has no rotation,
            // sweeps clockwise and is stroked.
            ArcSegment path1 = new ArcSegment(to, size, 0, isRightFlag, direction, true);
            PathSegmentCollection pcPco = new PathSegmentCollection();
            pcPco.Add(path1);
            PathFigure pfPth = new PathFigure();
            pfPth.StartPoint = new System.Windows.Point(centerx, lineWidth);
            pfPth.Segments = pcPco;//添加周长路段
            PathFigureCollection plPl = new PathFigureCollection();
            plPl.Add(pfPth);
            PathGeometry pg = new PathGeometry();//生成路径几何图
            pg.Figures = plPl;
            //路径几何图形选定。几乎结束，搞定。
            myCycleProcessBar1.Data = pg;

            if (angle == 360)
            {
                //当角度为360度的时候执行闭合弧度语句，不设置如下操作将显示
                //start与end重叠而显示为一个点，而不是一个圆圈
                this.myCycleProcessBar1.Data = Geometry.Parse(this.myCycleProcessBar1.Data.ToString(System.Globalization.CultureInfo.InvariantCulture) + " z");
            }
        }

    }
}
