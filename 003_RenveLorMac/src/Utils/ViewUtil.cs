using MvvmCross.Views;
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Platform;
using System.Collections.Generic;

namespace RenveLor.Mac.Utils
{
    /// <summary>
    /// View utils.
    /// </summary>
    public static class ViewUtil
    {
        /// <summary>
        /// Creates the view controller for a given object view model.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <param name="actualViewModel">Actual view model.</param>
        /// <typeparam name="VMType">View model type.</typeparam>
        public static MvxViewController CreateViewController<VMType>(this VMType actualViewModel) where VMType : MvxViewModel
        {
            // The created view must be an MvxViewController; the given instance is then attached
            // as its view model.
            MvxViewController output = CreateViewController<VMType>() as MvxViewController;
            output.ViewModel = actualViewModel;
            return output;
        }

        /// <summary>
        /// Creates the view controller for a given object view model, with provided only type.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <typeparam name="VMType">View model type.</typeparam>
        /// <typeparam name="VCType">View controller type.</typeparam>
        public static VCType CreateViewController<VMType, VCType>()
            where VMType : MvxViewModel
            where VCType : MvxViewController
        {
            // Returns null when the created view is not a VCType.
            return CreateViewController<VMType>() as VCType;
        }

        /// <summary>
        /// Creates the view controller for a given object view model, with provided only type.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <typeparam name="VMType">View model type.</typeparam>
        public static IMvxMacView CreateViewController<VMType>()
            where VMType : MvxViewModel
        {
            // The view is chosen by the registered IMvxMacViewCreator from a default request for
            // the view model type.
            var request = MvxViewModelRequest.GetDefaultRequest(typeof(VMType));
            return Mvx.IoCProvider.Resolve<IMvxMacViewCreator>().CreateView(request);
        }

        /// <summary>
        /// Creates the view controller with view model object itself.
        /// </summary>
        /// <returns>The view controller.</returns>
        /// <param name="actualViewModel">Actual view model.</param>
        public static MvxViewController CreateViewController(this MvxViewModel actualViewModel)
        {
            // Uses the runtime type, so a subclass view model gets the view registered for that
            // subclass.
            var request = MvxViewModelRequest.GetDefaultRequest(actualViewModel.GetType());
            MvxViewController output = Mvx.IoCProvider.Resolve<IMvxMacViewCreator>().CreateView(request) as MvxViewController;
            output.ViewModel = actualViewModel;
            return output;
        }

        /// <summary>
        /// Gets the origin of the secondary window.
        /// </summary>
        /// <returns>The origin of the modal.</returns>
        /// <param name="modalWindowSize">Window size.</param>
        public static CGPoint GetModalOrigin(CGSize modalWindowSize)
        {
            // Requires a main window. The result centres the modal on it; for example, a midpoint
            // of (500,400) with a 200x100 modal gives (400,350).
            NSWindow mainWindow = NSApplication.SharedApplication.MainWindow;
            return new CGPoint(mainWindow.Frame.GetMidX() - modalWindowSize.Width / 2,
                mainWindow.Frame.GetMidY() - modalWindowSize.Height / 2);
        }

        /// <summary>
        /// Replaces the place holder view within the given parent view.
        /// </summary>
        /// <param name="parentView">Parent view.</param>
        /// <param name="placeHolderView">Place holder view.</param>
        /// <param name="actualView">Actual view.</param>
        public static void ReplacePlaceHolderView(NSView parentView, NSView placeHolderView, NSView actualView)
        {
            // Frame and autoresizing mask are copied before the swap so the replacement takes the
            // placeholder's place and resizing behaviour.
            actualView.Frame = placeHolderView.Frame;
            actualView.AutoresizingMask = placeHolderView.AutoresizingMask;
            parentView.ReplaceSubviewWith(placeHolderView, actualView);
        }

        /// <summary>
        /// Replaces the place holder view within its superview.
        /// </summary>
        /// <param name="placeHolderView">Place holder view.</param>
        /// <param name="actualView">Actual view.</param>
        public static void ReplacePlaceHolderView(this NSView placeHolderView, NSView actualView)
        {
            actualView.Frame = placeHolderView.Frame;
            actualView.AutoresizingMask = placeHolderView.AutoresizingMask;
            // The placeholder must have a superview.
            placeHolderView.Superview.ReplaceSubviewWith(placeHolderView, actualView);
        }

        /// <summary>
        /// Replaces the place holder view and it's all of it's constraints.
        /// </summary>
        /// <param name="placeHolderView">Place holder view.</param>
        /// <param name="actualView">Actual view.</param>
        public static void ReplacePlaceHolderViewAndConstraints(this NSView placeHolderView, NSView actualView)
        {
            actualView.Frame = placeHolderView.Frame;
            actualView.AutoresizingMask = placeHolderView.AutoresizingMask;
            // Constraints held by the placeholder stay with it, so they are copied before it is
            // swapped out.
            copyConstraints(placeHolderView, actualView);
            placeHolderView.Superview.ReplaceSubviewWith(placeHolderView, actualView);
        }

        /// <summary>
        /// Copies the constraints. It will copy only constraints about width and height.
        /// 
        /// </summary>
        /// <param name="source">Source from which constraints are copied.</param>
        /// <param name="dest">Destination to which constraints will be pasted to.</param>
        private static void copyConstraints(NSView source, NSView dest)
        {
            // Only width and height constraints are copied. Each is recreated as a fixed size of
            // Constant on dest, dropping any second item or view it referred to.
            foreach (var item in source.Constraints)
            {
                if (item.FirstAttribute == NSLayoutAttribute.Width || item.FirstAttribute == NSLayoutAttribute.Height)
                {
                    dest.AddConstraint(NSLayoutConstraint.Create(dest, item.FirstAttribute, item.Relation, item.Multiplier, item.Constant));
                }
            }
        }

        /// <summary>
        /// Defaults to an Equal relation with multiplier 1 and constant 0.
        /// </summary>
        public static void addConstraint(NSView view, NSView toView, NSLayoutAttribute attribute, NSLayoutAttribute toAttribute) => addConstraint(view, toView, attribute, toAttribute, NSLayoutRelation.Equal, 1, 0);

        public static void addConstraint(NSView view, NSView toView, NSLayoutAttribute attribute, NSLayoutAttribute toAttribute, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
        {
            var constraint = NSLayoutConstraint.Create(view, attribute, relation, toView, toAttribute, multiplier, constant);
            // The constraint is installed on toView, so view must be toView or one of its
            // descendants.
            toView.AddConstraint(constraint);
        }


        /// <summary>
        /// Yields the whole subtree depth-first, each parent before its children, lazily as it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<NSView> GetAllSubViews(this NSView root)
        {
            foreach (var item in root.Subviews)
            {
                yield return item;
                foreach (var subItem in GetAllSubViews(item))
                {
                    yield return subItem;
                }
            }
        }

        /// <summary>
        /// Updates the value for WPF-like value fresh.
        /// </summary>
        /// <param name="vc">Non binded view controller <i>(self)</i>.</param>
        /// <param name="name">Name of the value.</param>
        public static void UpdateValue(this NSViewController vc, string name)
        {
            // The Will/Did pair makes key-value observers, such as bindings, re-read the named
            // property.
            vc.WillChangeValue(name);
            vc.DidChangeValue(name);
        }
    }
}
