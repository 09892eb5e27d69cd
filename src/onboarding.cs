/*
 * Runs a ten-page swipeable introduction inside one portrait activity. OnCreate stores the
 * activity in the static t, reads the integer extra "pid" into the static p, and fills the static
 * pager with ten fragment instances in a fixed order through the adapter at the bottom. Each page
 * inflates the same onboardingimage layout, sets its own picture and colours, and calls the two
 * static visibility helpers to show either the skip/next bar or the get-started bar. Page buttons
 * reach the activity only through the static fields, so OnCreate must have run before any click
 * handler fires. Every exit button goes to Common.BackClick when p is positive and to Dashboard
 * otherwise.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AndroidX.ViewPager.Widget;

namespace com.JalvaTor.com
{
    /// <summary>
    /// The orientation is fixed to portrait here rather than in the layouts, so every page is laid
    /// out in portrait.
    /// </summary>
    [Activity(Label = "onboarding",Theme = "@style/MyTheme",ScreenOrientation = ScreenOrientation.Portrait)]
    public class onboarding : FragmentActivity
    {
        /// <summary>
        /// Holds the most recently created onboarding activity, and each OnCreate overwrites it.
        /// The fragment click handlers cast it back to Activity so they can start the next screen
        /// and apply the slide transition to it.
        /// </summary>
        public static Context t;
        /// <summary>
        /// Comes from the launching intent's "pid" extra and is 0 when the extra is missing. Any
        /// value above 0 sends the exit buttons to Common.BackClick instead of Dashboard; 0 and
        /// negative values both go to Dashboard.
        /// </summary>
        public static int p;
        /// <summary>
        /// Shared with the nested fragments so their Next buttons can move the pager. Each Next
        /// handler passes the index of the page that follows its own.
        /// </summary>
        public static ViewPager mCardsViewPager;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // SetContentView must come before FindViewById. Until the onboarding layout is
            // inflated, the pager lookup has nothing to search and returns null, and the Adapter
            // assignment below would then throw.
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.onboarding);
            t = this;
            // The extra is read once per OnCreate and kept in the static field. Every handler
            // reads p at click time, not at page creation.
            p = Intent.GetIntExtra("pid", 0);
            mCardsViewPager = FindViewById<ViewPager>(Resource.Id.pager);
            // The order of the arguments defines the page indices: FragmentOne is 0 and
            // FragmentTen is 9. The hard-coded SetCurrentItem arguments in the Next handlers
            // depend on this order, so reordering here without changing them would make Next land
            // on the wrong page.
            GenericFragmentPagerAdapter cardAdapter = new GenericFragmentPagerAdapter(SupportFragmentManager, new FragmentOne(), new FragmentTwo(), new FragmentThree(), new FragmentFour(), new FragmentFive(), new FragmentSix(), new FragmentSeven(), new FragmentEight(), new FragmentNine(), new FragmentTen());
            mCardsViewPager.Adapter = cardAdapter;
        }
        /// <summary>
        /// Toggles the get-started bar inside one page view. Passing 1 makes it visible; any other
        /// value, such as 0 or 2, sets Gone so the bar takes no layout space. The view must contain
        /// lllgetstarted, because FindViewById returns null otherwise and setting Visibility then
        /// throws.
        /// </summary>
        public static void showhidegetstarted(View view,int isshow)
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
        /// Applies the same rule as showhidegetstarted to the skip bar llskip: only 1 shows it.
        /// Pages one to nine pass 1 here and 0 to the get-started helper, and page ten passes the
        /// opposite, so each page shows exactly one of the two bars.
        /// </summary>
        public static void showhideskip(View view,int isshow)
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
        /// First page, at adapter index 0. Unlike pages two to ten, it gives the card area a
        /// lighter colour than the one shared by the skip bar and the image background.
        /// </summary>
        public class FragmentOne : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // The view is inflated with attachToRoot false because the pager adds the returned
                // view to its container itself.
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                cardImage.SetImageResource(Resource.Drawable.onboardingimg1);
                // All three colours are fully opaque because alpha is 255. The remaining arguments
                // are red, green and blue in the 0 to 255 range.
                cardLayout.SetBackgroundColor(Color.Argb(255, 165, 190, 205));
                llskip.SetBackgroundColor(Color.Argb(255, 85, 135, 160));
                cardImage.SetBackgroundColor(Color.Argb(255, 85, 135, 160));
                // Hides get-started and shows the skip/next bar. The handlers below are wired only
                // to the buttons inside the visible bar.
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                // The handlers are attached to the freshly inflated view, so a page view that is
                // rebuilt later gets its own handlers and does not stack extra ones.
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Index 1 is FragmentTwo, so Next moves forward exactly one page. Passing true
                // animates the swipe instead of jumping.
                onboarding.mCardsViewPager.SetCurrentItem(1, true);
            }

            /// <summary>
            /// Leaves onboarding from page one. For example, with p = 3 the click calls
            /// Common.BackClick(t, 3). With p = 0 it opens Dashboard and then sets a
            /// slide-in-from-left transition on the stored activity.
            /// </summary>
            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    // StartActivity here is the fragment's own method and launches through its
                    // host. The transition override is applied to the activity held in t,
                    // immediately after the start call.
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 1. From here on, the card, the skip bar and the image all share one
        /// background colour per page.
        /// </summary>
        public class FragmentTwo : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                cardImage.SetImageResource(Resource.Drawable.onboardingimg2);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                cardLayout.SetBackgroundColor(Color.Argb(255, 169, 162, 206));
                llskip.SetBackgroundColor(Color.Argb(255, 169, 162, 206));
                cardImage.SetBackgroundColor(Color.Argb(255, 169, 162, 206));
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Moves to index 2, which is FragmentThree.
                onboarding.mCardsViewPager.SetCurrentItem(2, true);
            }

            /// <summary>
            /// Follows the same exit rule as every skip handler in this file: a positive p goes to
            /// Common.BackClick, and anything else opens Dashboard with the left slide.
            /// </summary>
            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 2. It sets the colours before the image, but the order does not change the
        /// result because the background and the image resource are separate properties.
        /// </summary>
        public class FragmentThree : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 13, 77, 138));
                llskip.SetBackgroundColor(Color.Argb(255, 13, 77, 138));
                cardImage.SetBackgroundColor(Color.Argb(255, 13, 77, 138));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg3);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Index 3 is FragmentFour. Each Next handler targets its own index plus one.
                onboarding.mCardsViewPager.SetCurrentItem(3, true);
            }

            /// <summary>
            /// Uses the same p check as the other skip buttons, so skipping from any page ends in
            /// the same place.
            /// </summary>
            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 3. Its structure is the same as the neighbouring pages; only the drawable
        /// and the colour differ.
        /// </summary>
        public class FragmentFour : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardImage.SetImageResource(Resource.Drawable.onboardingimg4);
                cardLayout.SetBackgroundColor(Color.Argb(255, 239, 88, 45));
                llskip.SetBackgroundColor(Color.Argb(255, 239, 88, 45));
                cardImage.SetBackgroundColor(Color.Argb(255, 239, 88, 45));
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;

                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 4, which is FragmentFive.
                onboarding.mCardsViewPager.SetCurrentItem(4, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 4.
        /// </summary>
        public class FragmentFive : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 63, 144, 210));
                llskip.SetBackgroundColor(Color.Argb(255, 63, 144, 210));
                cardImage.SetBackgroundColor(Color.Argb(255, 63, 144, 210));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg5);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 5, which is FragmentSix.
                onboarding.mCardsViewPager.SetCurrentItem(5, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 5.
        /// </summary>
        public class FragmentSix : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 255, 165, 51));
                llskip.SetBackgroundColor(Color.Argb(255, 255, 165, 51));
                cardImage.SetBackgroundColor(Color.Argb(255, 255, 165, 51));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg6);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 6, which is FragmentSeven.
                onboarding.mCardsViewPager.SetCurrentItem(6, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 6.
        /// </summary>
        public class FragmentSeven : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 201, 158, 123));
                llskip.SetBackgroundColor(Color.Argb(255, 201, 158, 123));
                cardImage.SetBackgroundColor(Color.Argb(255, 201, 158, 123));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg7);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 7, which is FragmentEight.
                onboarding.mCardsViewPager.SetCurrentItem(7, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 7.
        /// </summary>
        public class FragmentEight : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 9, 157, 169));
                llskip.SetBackgroundColor(Color.Argb(255, 9, 157, 169));
                cardImage.SetBackgroundColor(Color.Argb(255, 9, 157, 169));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg8);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Goes to index 8, which is FragmentNine.
                onboarding.mCardsViewPager.SetCurrentItem(8, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Page at index 8, the last page with a Next button.
        /// </summary>
        public class FragmentNine : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 92, 115, 71));
                llskip.SetBackgroundColor(Color.Argb(255, 92, 115, 71));
                cardImage.SetBackgroundColor(Color.Argb(255, 92, 115, 71));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg9);
                showhidegetstarted(view, 0);
                showhideskip(view, 1);
                view.FindViewById<TextView>(Resource.Id.txtskip).Click += Txtskip_Click;
                view.FindViewById<TextView>(Resource.Id.txtnext).Click += Txtnext_Click;
                return view;
            }

            private void Txtnext_Click(object sender, EventArgs e)
            {
                // Index 9 is FragmentTen, the final entry in the adapter array. A higher index
                // here would point past the ten pages.
                onboarding.mCardsViewPager.SetCurrentItem(9, true);
            }

            private void Txtskip_Click(object sender, EventArgs e)
            {
                Activity _activity = (Activity)onboarding.t;
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Last page, at index 9. It reverses the bar visibility so only get-started shows, and it
        /// wires only txtgetstarted; the skip and next views stay hidden and get no handlers.
        /// </summary>
        public class FragmentTen : Fragment
        {
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                View view = inflater.Inflate(Resource.Layout.onboardingimage, container, false);
                LinearLayout cardLayout = view.FindViewById<LinearLayout>(Resource.Id.ll1);
                ImageView cardImage = view.FindViewById<ImageView>(Resource.Id.ivimage);
                LinearLayout llskip = view.FindViewById<LinearLayout>(Resource.Id.llskip);
                cardLayout.SetBackgroundColor(Color.Argb(255, 93, 69, 43));
                llskip.SetBackgroundColor(Color.Argb(255, 93, 69, 43));
                cardImage.SetBackgroundColor(Color.Argb(255, 93, 69, 43));
                cardImage.SetImageResource(Resource.Drawable.onboardingimg10);
                // The arguments are the reverse of pages one to nine: 1 shows get-started and 0
                // collapses the skip bar.
                showhidegetstarted(view, 1);
                showhideskip(view, 0);
                view.FindViewById<TextView>(Resource.Id.txtgetstarted).Click += Txtgetstarted_Click;
                return view;
            }

            /// <summary>
            /// Uses the same exit rule as the skip buttons. Here the cast of t to Activity happens
            /// only on the Dashboard branch, because the BackClick branch passes t as a Context.
            /// </summary>
            private void Txtgetstarted_Click(object sender, EventArgs e)
            {
                if (onboarding.p > 0)
                {
                    Common.BackClick(onboarding.t, onboarding.p);
                }
                else
                {
                    Activity _activity = (Activity)onboarding.t;
                    Intent intent = new Intent(_activity, typeof(Dashboard));
                    StartActivity(intent);
                    _activity.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
        }
        /// <summary>
        /// Serves the fixed fragment array built in OnCreate. Count equals the number of fragments
        /// passed in, 10 here. GetItem returns the stored instance at that position, and a position
        /// outside 0 to Count-1 throws IndexOutOfRangeException.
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

            /// <summary>
            /// FragmentPagerAdapter calls this only when its FragmentManager does not already hold
            /// a fragment for the position. The call returns the instance that was created up front
            /// in OnCreate, not a new one.
            /// </summary>
            public override Fragment GetItem(int position)
            {
                return _fragments[position];
            }

            /// <summary>
            /// Returns the same blank title for every position.
            /// </summary>
            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String("");
            }

        }
    }
}
