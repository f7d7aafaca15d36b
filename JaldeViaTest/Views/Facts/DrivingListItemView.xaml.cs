/*
 * A list-item view whose outer container takes its style class from a bindable string property.
 * The constructor applies the default class, and each later change applies the new value through
 * the static change handler.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DrivingListItemView : ContentView
	{
		public static BindableProperty ItemStyleClassProperty = BindableProperty.Create
		(
			propertyName: "ItemStyleClass",
			returnType: typeof(string),
			defaultValue: "flow-list-view-item",
			declaringType: typeof(TripListItemView),
			defaultBindingMode: BindingMode.OneWay,
			propertyChanged: HandleItemStyleClassChanged
		);
		public string ItemStyleClass
		{
			get { return (string)GetValue(ItemStyleClassProperty); }
			set { SetValue(ItemStyleClassProperty, value); }
		}

		public DrivingListItemView()
		{
			InitializeComponent();
			// OuterContainer exists only after InitializeComponent, so the starting class can only
			// be applied here.
			UpdateOuterContainerStyle();
		}

		static void HandleItemStyleClassChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((DrivingListItemView)bindable)?.UpdateOuterContainerStyle();
		}

		void UpdateOuterContainerStyle()
		{
			// Replaces the whole list with the one current class, so the previous class is
			// dropped.
			OuterContainer.StyleClass = new List<string>() { ItemStyleClass };
		}
	}
}
