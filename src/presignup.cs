/*
 * Shows a five-page swipeable introduction whose exit buttons all lead to Login. OnCreate stores
 * the activity in the static t and fills the static pager with five fragments in a fixed order
 * through the nested adapter. Each page inflates onboardingimageai, sets one picture, and uses the
 * visibility helpers to show either the skip/next bar or the get-started bar. The handlers reach
 * the activity only through the static fields, so OnCreate must have run before any click. There
 * is no launch parameter, so every exit path ends at Login.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AndroidX.ViewPager.Widget;
using System;

namespace com.JalvaTor.com
{
    [Activity(Label = "presignup",Theme = "@style/MyTheme",ScreenOrientation = ScreenOrientation.Portrait)]
    public class presignup : FragmentActivity
    {
        /// <summary>
        /// Holds the latest presignup activity. The page handlers cast it to Activity to start
        /// Login and to set the slide transition.
        /// </summary>
        public static Context t;
        /// <summary>
        /// Shared with the nested fragments so each Next button can move the pager to the page
        /// after its own.
        /// </summary>
        public static ViewPager mCardsViewPager;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The presignup layout must be set first, because the pager is looked up inside it.
            SetContentView(Resource.Layout.presignup);
            t = this;
            mCardsViewPager = FindViewById<ViewPager>(Resource.Id.pager);
            // The argument order fixes the page indices 0 to 4. Each Next handler hard-codes its
            // own index plus one, so FragmentFour's Next lands on FragmentFive at index 4.
            GenericFragmentPagerAdapter cardAdapter = new GenericFragmentPagerAdapter(SupportFragmentManager, new FragmentOne(), new FragmentTwo(), new FragmentThree(), new FragmentFour(), new FragmentFive());
            mCardsViewPager.Adapter = cardAdapter;
        }
        /// <summary>
        /// Only 1 shows the get-started bar; any other value collapses it with Gone. The inflated
        /// view must contain lllgetstarted, or the Visibility assignment throws on the null lookup
        /// result.
        /// </summary>
        public static void showhidegetstarted(View view, int isshow)
        {
            LinearLayout _lllgetstarted = view.FindViewById<LinearLayout>(Resource.Id.lllgetstarted);
            if (isshow == 1)
            {
                _lllgetstarted.Visibility = ViewStates.Visible;
            }
            else
            {
                _lllgetstarted.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Applies the same rule to the skip bar: 1 shows it and anything else collapses it. Pages
        /// one to four show it, and page five hides it.
        /// </summary>
        public static void showhideskip(View view, int isshow)
        {
            LinearLayout _llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
            if (isshow == 1)
            {
                _llskip.Visibility = ViewStates.Visible;
            }
            else
            {
                _llskip.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Page at index 0. The pages in this activity set only the image and leave all colours to
        /// the layout.
        /// </summary>
        public class FragmentOne : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // The view is inflated with attachToRoot false because the pager attaches the
                // returned view itself.
                View view = inflater.Inflate(Resource.Layout.onboardingimageai, container, false);
                ImageView _ivimage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                _ivimage.SetImageResource(Resource.Drawable.optimisedroutesimg);
                presignup.showhidegetstarted(view, 0);
                presignup.showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Index 1 is FragmentTwo. Passing true animates the swipe.
                presignup.mCardsViewPager.SetCurrentItem(1, true);
            }


            /// <summary>
            /// Every skip button in this activity goes straight to Login with a slide-in-from-left
            /// transition, with no parameter check.
            /// </summary>
            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)presignup.t;
                Intent intent = new Intent(_activity, typeof(Login));
                // The fragment's own StartActivity launches Login, and the transition is then
                // overridden on the activity held in t.
                StartActivity(intent);
                _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Page at index 1.
        /// </summary>
        public class FragmentTwo : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimageai, container, false);
                ImageView _ivimage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                _ivimage.SetImageResource(Resource.Drawable.deliveryacceptanceimg);
                presignup.showhidegetstarted(view, 0);
                presignup.showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 2, which is FragmentThree.
                presignup.mCardsViewPager.SetCurrentItem(2, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)presignup.t;
                Intent intent = new Intent(_activity, typeof(Login));
                StartActivity(intent);
                _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Page at index 2.
        /// </summary>
        public class FragmentThree : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimageai, container, false);
                ImageView _ivimage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                _ivimage.SetImageResource(Resource.Drawable.prioritizeorders);
                presignup.showhidegetstarted(view, 0);
                presignup.showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 3, which is FragmentFour.
                presignup.mCardsViewPager.SetCurrentItem(3, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)presignup.t;
                Intent intent = new Intent(_activity, typeof(Login));
                StartActivity(intent);
                _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Page at index 3, the last page with skip and next buttons.
        /// </summary>
        public class FragmentFour : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimageai, container, false);
                ImageView _ivimage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                _ivimage.SetImageResource(Resource.Drawable.deliverydatamlimg);
                presignup.showhidegetstarted(view, 0);
                presignup.showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 4, which is FragmentFive, the final page.
                presignup.mCardsViewPager.SetCurrentItem(4, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)presignup.t;
                Intent intent = new Intent(_activity, typeof(Login));
                StartActivity(intent);
                _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Last page, at index 4. It shows only the get-started bar and wires only that button.
        /// </summary>
        public class FragmentFive : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimageai, container, false);
                ImageView _ivimage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                _ivimage.SetImageResource(Resource.Drawable.gotallocationsimg);
                presignup.showhidegetstarted(view, 1);
                presignup.showhideskip(view, 0);
                view.FindViewById<TextView>(Resource.Id.txtgetstarted).Click += Txtgetstarted_Click;
                return view;
            }

            /// <summary>
            /// Opens the same destination as the skip buttons, so finishing and skipping end the
            /// same way.
            /// </summary>
            private void Txtgetstarted_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)presignup.t;
                Intent intent = new Intent(_activity, typeof(Login));
                StartActivity(intent);
                _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Serves the five fragments passed in by OnCreate. Count is 5, and GetItem returns the
        /// stored instance at that position, throwing IndexOutOfRangeException for positions
        /// outside 0 to 4.
        /// </summary>
        public class GenericFragmentPagerAdapter : FragmentPagerAdapter
        {
            private readonly Fragment[] _fragments;
            public GenericFragmentPagerAdapter(FragmentManager fm, params Fragment[] fragments) : base(fm)
            {
                _fragments = fragments;
            }
            public override int Count
            {
                get { return _fragments.Length; }
            }

            public override Fragment GetItem(int position)
            {
                return _fragments[position];
            }

            /// <summary>
            /// Gives every page the same blank title.
            /// </summary>
            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String("");
            }

        }
    }
}
