/*
 * Code-behind for the intro view. When its storyboard completes, it publishes a
 * StoryboardFinishedMessage through the shared event aggregator.
 */
using System;
using System.Windows.Controls;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    public partial class IntroView : View
    {
        public IntroView()
        {
            InitializeComponent();
        }

        void Storyboard_Completed(object sender, EventArgs e)
        {
            IoC.GetInstance<Caliburn.Micro.IEventAggregator>(null).Publish(new StoryboardFinishedMessage());
        }
    }
}
