/*
 * A tab item that adds Icon, CanDelete and Value dependency properties and a per-instance delete
 * command. Executing the command with a tab as its parameter removes that tab from its parent
 * PUTabControl when the parent is in Delete mode. It removes either the bound model entry matching
 * the tab's Uid or, failing that, the tab itself. It then calls the parent's SwapTabItems with
 * null and the tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace CalneZa.UI {
    public class PUTabItem : TabItem{

        /// <summary>
        /// Icon and Value register without metadata, so they default to null, and CanDelete
        /// defaults to false; the style key override makes WPF look up a style keyed by PUTabItem
        /// rather than TabItem.
        /// </summary>
        static PUTabItem() {
            IconProperty = DependencyProperty.Register("Icon",
                typeof(object), typeof(PUTabItem));

            CanDeleteProperty = DependencyProperty.Register("CanDelete",
                typeof(bool), typeof(PUTabItem), new PropertyMetadata(false));

            ValueProperty = DependencyProperty.Register("Value",
                typeof(object), typeof(PUTabItem));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PUTabItem),
                new FrameworkPropertyMetadata(typeof(PUTabItem)));
        }
        public bool CanDelete {
            get => (bool)GetValue(CanDeleteProperty);
            set => SetValue(CanDeleteProperty, value);
        }

        public object Icon {
            get => GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public object Value {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty CanDeleteProperty;
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty ValueProperty;

        public ICommand DeleteCommand => deleteCommand;
        public PUTabItem() {
            deleteCommand = new DeleteTabCommand();
        }


        private ICommand deleteCommand;

        internal sealed class DeleteTabCommand : ICommand {

            /// <summary>
            /// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its
            /// own, though CanExecute always returns true.
            /// </summary>
            event EventHandler ICommand.CanExecuteChanged {
                add => CommandManager.RequerySuggested += value;
                remove => CommandManager.RequerySuggested -= value;
            }

            public bool CanExecute(object parameter) {
                return true;
            }

            public void Execute(object parameter) {
                // The parameter must be the PUTabItem itself, because di is dereferenced without a
                // null check.
                PUTabItem di = (parameter as PUTabItem);
                var parent = di.Parent as PUTabControl;
                if (parent != null) {
                    // In any other mode nothing is removed, but SwapTabItems below still runs.
                    if (parent.DeleteMode == DeleteModes.Delete) {
                        PUTabItemModel idd = null;
                        if (parent.BindingItems != null) {
                            if (!string.IsNullOrEmpty(di.Uid)) {

                                // Only the first model whose AssiciatedItem equals the tab's Uid
                                // is removed from BindingItems.
                                var sd = from d in parent.BindingItems where d.AssiciatedItem == di.Uid select d;
                                idd = sd.FirstOrDefault();
                                if (idd != null) {
                                    parent.BindingItems.Remove(idd);
                                }


                            }
                        }
                        // Covers no BindingItems, an empty Uid, or no matching model; the tab is
                        // then removed from Items directly.
                        if (idd == null) {
                            parent.Items.Remove(di);
                        }
                    }
                    parent.SwapTabItems(null, di);
                }
            }
        }


    }
}
