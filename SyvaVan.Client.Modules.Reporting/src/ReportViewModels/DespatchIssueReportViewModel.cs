/*
 * Runs the despatch issues and billings report. It builds a default filter (today as the start
 * date, the user's default site, item-level counts) and opens a filter popup. Unless the filter's
 * IsCancelSearch flag is set, it sends a search request, then binds the results and header data to
 * a ReportViewer. Before binding, the chosen summary count decides which quantity pair fills the
 * generic count fields and which labels the report shows. Exported columns are ordered and
 * labelled from a private enum, and names it lacks go to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
		/// <summary>
		/// Exported to MEF under its interface; with KeepAlive false, Prism drops the instance from
		/// the region once it is deactivated.
		/// </summary>
		[Export(typeof(IDespatchIssueReportViewModel))]
		[RegionMemberLifetime(KeepAlive = false)]
public sealed class DespatchIssueReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchIssueReportViewModel
		{
				#region Fields
				/// <summary>
				/// Declaration order sets export column position: Date is 0 and Level2Name is 30,
				/// so moving a member moves its exported column.
				/// </summary>
				private enum ExportColumnEnum
				{
						Date,
						InvoiceNumber,
						InvoiceType,
						UniqueCode,
						UserCode,
						GIAI,
						Description,
						LotNumber,
						Quantity,
						PackItemCount,
						InstrumentQty,
						ComponentQty,
						MissingItemCount,
						InstrumentMissingQty,
						ComponentMissingQty,
						Labour,
						Consumable,
						Delivery,
						Extra,
						PriorityCharge,
						TotalExVAT,
						VAT,
						Total,
						TraySMV,
						CostPerMin,
						SMVMod,
						TransferPointName,
						CostCentreName,
						BudgetHolderName,
						Level1Name,
						Level2Name
				}
				#endregion

				#region Constructors
				/// <summary>
				/// MEF supplies the authorization service, which the base class keeps;
				/// CreateDefaultFilter later reads its default site from it.
				/// </summary>
				[ImportingConstructor]
				public DespatchIssueReportViewModel(IAuthorizationService ass) : base(ass) { }
				#endregion

				#region Methods
				/// <summary>
				/// Enum.TryParse is case-sensitive here: "Quantity" gives 8. A numeric string such
				/// as "3" also parses and gives 3. Any other name falls through to the base
				/// ordering.
				/// </summary>
				protected override int ExportColumnOrder(string columnName)
				{
						ExportColumnEnum column;
						if (Enum.TryParse(columnName, out column))
								return (int)column;

						return base.ExportColumnOrder(columnName);
				}

				protected override string GetReportName()
				{
						// Falls back to a fixed name until OnNavigatedToView has created the
						// common data.
						return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Despatch Issues And Billings";
				}

				protected override string ExportColumnHeader(string columnName)
				{
						ExportColumnEnum column;
						// Numeric strings parse too: "3" yields "CODE". An undefined value such as
						// "99" matches no case and reaches the base header.
						if (Enum.TryParse(columnName, out column))
						{
								switch (column)
								{
                                    case ExportColumnEnum.Date: return "DATE DESPATCHED";
										case ExportColumnEnum.InvoiceNumber: return "INVOICE NUMBER";
										case ExportColumnEnum.InvoiceType: return "TYPE";
										case ExportColumnEnum.UniqueCode: return "CODE";
										case ExportColumnEnum.UserCode: return "USER CODE";
										case ExportColumnEnum.GIAI: return "GIAI";
										case ExportColumnEnum.Description: return "DESCRIPTION";
										case ExportColumnEnum.LotNumber: return "LOT NUMBER";
										case ExportColumnEnum.Quantity: return "QUANTITY";
										case ExportColumnEnum.PackItemCount: return "CONTENT QTY";
										case ExportColumnEnum.InstrumentQty: return "INSTRUMENT QTY";
										case ExportColumnEnum.ComponentQty: return "COMPONENT  QTY";
										case ExportColumnEnum.MissingItemCount: return "MISSING ITEMS";
										case ExportColumnEnum.InstrumentMissingQty: return "MISSING INSTRUMENTS";
										case ExportColumnEnum.ComponentMissingQty: return "MISSING COMPONENTS";
										case ExportColumnEnum.Labour: return "LABOUR CHARGE";
										case ExportColumnEnum.Consumable: return "CONSUMABLE CHARGE";
										case ExportColumnEnum.Delivery: return "DELIVERY CHARGE";
										case ExportColumnEnum.Extra: return "EXTRA CHARGE";
										case ExportColumnEnum.PriorityCharge: return "PRIORITY CHARGE";
										case ExportColumnEnum.TotalExVAT: return "NET TOTAL";
										case ExportColumnEnum.VAT: return "VAT";
										case ExportColumnEnum.Total: return "TOTAL";
										case ExportColumnEnum.TraySMV: return "ITEM SMV";
										case ExportColumnEnum.CostPerMin: return "TP COST PER MIN";
										case ExportColumnEnum.SMVMod: return "TP SMV MOD";
										case ExportColumnEnum.TransferPointName: return "TRANSFER POINT";
										case ExportColumnEnum.CostCentreName: return "COST CENTRE";
										case ExportColumnEnum.BudgetHolderName: return "BUDGET HOLDER";
										case ExportColumnEnum.Level1Name: return "LEVEL 1";
										case ExportColumnEnum.Level2Name: return "LEVEL 2";
								}
						}

						return base.ExportColumnHeader(columnName);
				}

				#region IViewAware
				public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
				{
						// The base navigation runs first. Creating new common data afterwards
						// replaces any earlier instance, so its title and labels start fresh.
						base.OnNavigatedToView(navigationContext, callback);
						IsFocused = true;
						ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Issues & Billings");
				}
				#endregion

				protected override void SetFilter()
				{
						// Clears any earlier cancel before the popup opens, because
						// DispatchSearchRequest skips the search while this flag is true.
						Filter.IsCancelSearch = false;

						var uriQuery = new UriQuery();
						// Passes ReportName ("DespatchIssueReport") to the popup as FromFunction.
						uriQuery.Add("FromFunction", ReportName);
						NavigateToView("PopupRegion", "DespatchIssueReportFilterView", uriQuery, Filter);
				}

				protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
				{
						base.CreateDefaultFilter(filter =>
						{
								// Only the start date is defaulted, to the start of today;
								// IsTimeIndependentFromDate and IsTimeLinkedToDate are set so the
								// time range is not tied to the dates.
								filter.DateFrom = DateTime.Today;
								filter.IsTimeIndependentFromDate = true;
								filter.IsTimeLinkedToDate = false;
								callback(filter);
						});

						// These lines run after the base call returns and act on the Filter
						// property, not the lambda's argument. They replace any site list with a
						// one-entry list.
						Filter.ProcessingSiteIds = new List<Guid>();
						Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
						Filter.SummaryCount = ReportFilterLookupsEnum.PackItemWithQuantity; // force the column to always be Item
				}

				protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
				{
						// When the flag is set, no request is sent and the callback is never
						// invoked.
						if (!Filter.IsCancelSearch)
								DataService.DispatchRequest(new SearchReportDespatchIssueRequest { EntityFilter = Filter }, (Action<ReportDespatchIssueResponse>)callback);
				}

				public override void BindDataSources(ReportViewer reportViewer)
				{
						// Instrument and component modes overwrite PackItemCount and
						// MissingItemCount on each result in place, so the report's single pair of
						// count columns shows the chosen kind. For example, a record with
						// InstrumentQty 12 and InstrumentMissingQty 1 shows 12 and 1. The default
						// filter's PackItemWithQuantity takes the default branch, which keeps the
						// item counts.
						switch (Filter.SummaryCount)
						{
								case ReportFilterLookupsEnum.InstrumentQuantity:
										ReportCommonDataViewModel.StringOne = "Inst";
										ReportCommonDataViewModel.StringThree = "Miss Inst";
										foreach (var rec in Results)
										{
												rec.PackItemCount = rec.InstrumentQty;
												rec.MissingItemCount = rec.InstrumentMissingQty;
										}
										break;
								case ReportFilterLookupsEnum.ComponentQuantity:
										ReportCommonDataViewModel.StringOne = "Comp";
										ReportCommonDataViewModel.StringThree = "Miss Comp";
										foreach (var rec in Results)
										{
												rec.PackItemCount = rec.ComponentQty;
												rec.MissingItemCount = rec.ComponentMissingQty;
										}
										break;
								default:
										ReportCommonDataViewModel.StringOne = "Item";
										ReportCommonDataViewModel.StringThree = "Miss";
										break;
						}

						// Bound after the rewrite above so the "Packs" dataset carries the
						// adjusted counts.
						BindDataSource(reportViewer, "Packs", Results);

						// The second title line comes from the filter's date and time range. The
						// common data is then wrapped in a one-element list because a report
						// dataset takes a collection.
						ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
						var reportCommonData = new List<ReportCommonDataViewModel>();
						reportCommonData.Add(ReportCommonDataViewModel);
						BindDataSource(reportViewer, "ReportData", reportCommonData);
						// The currency culture comes from a system setting and is passed to the
						// report as its "culture" parameter.
						var cultureParameter = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.CurrencyCulture));
						reportViewer.LocalReport.SetParameters(cultureParameter);
				}
				#endregion

				#region Properties
				public override string Title { get { return "Report Viewer - Despatch - Issues & Billings Report"; } }
        public override string ReportName { get { return "DespatchIssueReport"; } }
				#endregion

				#region Events
				protected override void OnViewDeactivated()
				{
						// Adds nothing to the base behaviour.
						base.OnViewDeactivated();
				}

				protected override void OnViewGotFocus()
				{
						base.OnViewGotFocus();
						// On gaining focus the base runs first, then the view is shown.
						SetVisibility(true);
				}

				protected override void OnViewLostFocus()
				{
						// On losing focus the view is hidden before the base runs, the reverse of
						// the order used on gaining focus.
						SetVisibility(false);
						base.OnViewLostFocus();
				}
				#endregion
		}
}
