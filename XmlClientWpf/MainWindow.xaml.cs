/*
 * Main window of an XML-RPC client. An absolute server address is checked, saved to a ten-entry
 * history, and used to create a wrapper that lists the server's methods. Double-clicking a method
 * builds an XmlMethod and binds its parameters. Execute sends that method through the same wrapper
 * and shows the parsed result as a one-root tree. The two fields carry state between these steps,
 * so listing must come before double-click, and double-click before Execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CookComputing.XmlRpc;
using Microsoft.Win32;
using NLog;
using XmlClient.Logic;
using XmlClient.Logic.Parser;
using XmlClient.Logic.Tree;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;

namespace XmlClientWpf
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Built from the last double-clicked list entry. Its Parameter collection is the parameter
        /// panel's source, and this object is what Execute sends.
        /// </summary>
        private XmlMethod _xmlMethod;
        /// <summary>
        /// Replaced on each listing, so Execute always targets the last listed server, not whatever
        /// text the combo box holds now.
        /// </summary>
        private XmlRpcWrapper _rpcWrapper;

        public MainWindow()
        {
            InitializeComponent();
            InitLogger();
        }

        private void InitLogger()
        {
            // The relative file name is resolved against the process's current directory.
            LogManager.Configuration =
                new NLog.Config.XmlLoggingConfiguration("Nlog.config");
        }

        private void ListMethodClick(object sender, RoutedEventArgs e)
        {
            var serverName = serverNameCombobox.Text;
            // Hides the execute button and clears the parameters and results, so nothing from the
            // previous server or method is left on screen.
            executeButton.Visibility = Visibility.Hidden;
            parameterItemsControl.ItemsSource = null;
            parameterItemsControl.Items.Refresh();
            resultDisplayTree.ItemsSource = null;

            Uri uri;
            // An address without a scheme, such as "server/rpc", is not absolute and is rejected
            // before any network call.
            if (!Uri.TryCreate(serverName, UriKind.Absolute, out uri))
            {
                MessageBox.Show("Указан не верный адрес сервера");
                return;
            }
            try
            {
                // The address is saved before the listing is tried, so one that then fails still
                // enters the history.
                PutToSettings(serverName);
                ListServerMethods(serverName);
            }
            catch (Exception ex)
            {
                // The user gets only a generic message; the exception details go to the log.
                MessageBox.Show(this, "Не удалось получить список функций с сервера.",
                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                Logger logger = LogManager.GetLogger("ListMethod");
                logger.ErrorException("", ex);
            }
        }

        private void PutToSettings(string serverName)
        {
            var settings = Properties.Settings.Default;
            // This is an exact string match, so addresses that differ only in case or a trailing
            // slash are stored as separate entries.
            if (!settings.ServerNames.Contains(serverName))
            {
                //Запоминаем только 10 последних
                if (settings.ServerNames.Count >= 10)
                    settings.ServerNames.RemoveAt(0);
                // With 10 entries saved, index 0 (the oldest added) was removed just above, so the
                // history stays at 10.
                settings.ServerNames.Add(serverName);

                settings.Save();
                serverNameCombobox.Items.Refresh();
            }
        }

        private void ListServerMethods(string serverName)
        {
            serverMethodListBox.ItemsSource = null;

            // The wrapper is replaced before ListMethods runs, so if listing throws, Execute would
            // later call this new server.
            _rpcWrapper = new XmlRpcWrapper(serverName);
            IList<XmlMethodInfo> methodInfos = _rpcWrapper.ListMethods();

            serverMethodListBox.ItemsSource = methodInfos;
            serverMethodListBox.Items.Refresh();
        }

        private void ServerMethodListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox) sender;
            if (listBox.SelectedItems.Count == 0)
            {
                executeButton.Visibility = Visibility.Hidden;
                return;
            }

            executeButton.Visibility = Visibility.Visible;
            parameterItemsControl.ItemsSource = null;
            parameterItemsControl.Items.Refresh();
            var selectedItem = (XmlMethodInfo) listBox.SelectedItems[0];
            // A fresh XmlMethod on each double-click discards any parameter values entered for the
            // previous method.
            _xmlMethod = XmlMethod.Create(selectedItem);

            parameterItemsControl.ItemsSource = _xmlMethod.Parameter;
            parameterItemsControl.Items.Refresh();

            // The help expander is shown only when the method has help text.
            _helpExpander.Visibility = string.IsNullOrEmpty(_xmlMethod.Help)
                ? Visibility.Hidden
                : Visibility.Visible;
            _helpContainer.Text = _xmlMethod.Help;
        }

        private void ExecuteButtonClick(object sender, RoutedEventArgs e)
        {
            if (serverMethodListBox.SelectedItems.Count == 0)
            {
                executeButton.Visibility = Visibility.Hidden;
                return;
            }

            // Captured before the try so the finally block can name the method in the error
            // message. The call itself uses _xmlMethod.
            var method = (XmlMethodInfo) serverMethodListBox.SelectedItems[0];
            var hasFailed = false;
            try
            {
                object result = ExecuteXmlMethod();
                IList<RawDataLeaf> displayNodes = ParseXml(result);
                resultDisplayTree.ItemsSource = displayNodes;
            }
            catch (XmlRpcFaultException ex)
            {
                hasFailed = true;
                Logger logger = LogManager.GetLogger("ExecuteXml");
                logger.ErrorException("Ошибка выполнения метода на сервере", ex);
            }
            catch (Exception ex)
            {
                hasFailed = true;
                Logger logger = LogManager.GetLogger("ExecuteXml");
                logger.ErrorException("Ошибка при выполнении метода", ex);
            }
            finally
            {
                // On failure the result tree keeps its previous contents, because ItemsSource is
                // assigned only on success.
                if (hasFailed)
                {
                    MessageBox.Show(string.Format("Ошибка вызова метода {0}", method.Name));
                }
            }
        }

        private IList<RawDataLeaf> ParseXml(object xmlMethodResult)
        {
            // The parser returns a single root, which is wrapped in a list because the tree's
            // ItemsSource needs a collection.
            var list = new List<RawDataLeaf>();
            list.Add(new XmlResultParser().Parse(xmlMethodResult));
            return list;
        }

        private object ExecuteXmlMethod()
        {
            return _rpcWrapper.Execute(_xmlMethod);
        }

        private void ServerNameComboboxOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Pressing Enter in the server box runs the same steps as the list button.
                ListMethodClick(sender, e);
            }
        }
    }
}
