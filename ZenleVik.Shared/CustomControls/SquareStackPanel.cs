/*
 * A StackPanel that makes each child a square whose side is the panel width divided by a slot
 * count, limited by the available height, then leaves arranging to the base StackPanel.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenleVik.Shared.CustomControls
{
    public class SquareStackPanel : StackPanel
    {
        /// <summary>
        /// Zero, the default, means the slot count is the actual number of children.
        /// </summary>
        public static readonly DependencyProperty NumberOfChildrenToAllocateSpaceForProperty = DependencyProperty.Register("NumberOfChildrenToAllocateSpaceFor", typeof(int), typeof(SquareStackPanel), new UIPropertyMetadata(0));

        public int NumberOfChildrenToAllocateSpaceFor
        {
            get
            {
                return (int)GetValue(NumberOfChildrenToAllocateSpaceForProperty);
            }
            set
            {
                SetValue(NumberOfChildrenToAllocateSpaceForProperty, value);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            int numberOfChildren = Children.Count;
            if (this.NumberOfChildrenToAllocateSpaceFor != 0)
            {
                numberOfChildren = this.NumberOfChildrenToAllocateSpaceFor;
            }
            // Example: a 300 by 80 constraint with 4 slots gives 75, and since 80 > 75 each child
            // becomes 75 by 75; with a height of 60 the children are 60 by 60 and Height is left
            // unset.
            double widthOrHeight = constraint.Width / numberOfChildren;
            foreach (FrameworkElement child in Children)
            {
                double childWidthHeight = constraint.Height;
                if (constraint.Height > widthOrHeight)
                {
                    child.Height = widthOrHeight;
                    childWidthHeight = widthOrHeight;
                }

                child.Width = childWidthHeight;                
                child.Measure(new Size(childWidthHeight, childWidthHeight));
            }

            return base.MeasureOverride(constraint);
        }
    }
}
