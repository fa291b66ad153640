/*
 * Provides create, read, update and delete operations on trn records through Entity Framework,
 * exchanging AutoMapper-mapped DTOs with callers. Listing filters by term, sorts code numerically
 * when asked, then hands the remaining sort keys and paging to SortAndPagging. Create, update and
 * delete each save changes first and only then call ExecuteRelatedProtocolsAsync. That call
 * receives "trn", the record id and an operation letter. New records take their code from
 * GenerateCode rather than from the input.
 */
using AutoMapper;
using Sytadex.Nsi.Api.Model;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Application.Extensions;
using Sytadex.Nsi.Dto;
using Sytadex.Nsi.Dto.MisRefbook;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using Sytadex.Nsi.Application.Service.Mis;

namespace Sytadex.Nsi.Api.Service;

/// <summary>
/// Написанный вручную сервис
/// Выполняет CRUD операции с таблицей trn в бд
/// </summary>
public class TrnService
{
	private readonly MainNsiDbContext _context;
	private readonly IMapper _mapper;
	private readonly MisEntityService _misEntityService;

	public TrnService(MainNsiDbContext context, IMapper mapper, MisEntityService misEntityService)
	{
		_context = context;
		_mapper = mapper;
		_misEntityService = misEntityService;
	}

	/// <summary>
	/// Список записей из бд
	/// </summary>
	public async Task<PageListTrnView> ListViewAsync(MisRefbookRequest misRefbookRequest, CancellationToken cancellationToken)
	{
		var queryItems = _context.TrnEntities
			.Include(x => x.RecipeForm)
			.AsQueryable();


		if (!string.IsNullOrWhiteSpace(misRefbookRequest.Term))
		{
			// ILike is PostgreSQL's case-insensitive LIKE, and the % wrapping lets the term match
			// anywhere in name or code.
			queryItems = queryItems.Where(x => EF.Functions.ILike(x.Name, string.Format("%{0}%", misRefbookRequest.Term)) 
				|| EF.Functions.ILike(x.Code, string.Format("%{0}%", misRefbookRequest.Term)));
		}

		// Counted before sorting and paging, so the total covers all rows that match the term.
		var totalCount = await queryItems.CountAsync();

		// Code is ordered as a 64-bit number, so "10" sorts after "9". For "code desc", splitting
		// gives ["code", "desc"] and the order is descending. A bare "code" or "code asc" gives
		// ascending.
		if (misRefbookRequest.Sort.Any(x => x.ToLower().Contains("code")))
		{
			var arr = misRefbookRequest.Sort.FirstOrDefault(x => x.ToLower().Contains("code")).Trim().Split(" ");
			queryItems = arr.Count() == 1 || arr[1] == "asc" ? queryItems.OrderBy(x => Convert.ToInt64(x.Code)) : queryItems.OrderByDescending(x => Convert.ToInt64(x.Code));
			// The code key is dropped from the request's Sort array so it is not passed on to
			// SortAndPagging. This changes the caller's request object.
			misRefbookRequest.Sort = misRefbookRequest.Sort.Where(x => !x.ToLower().Contains("code")).ToArray();
		}

		queryItems = queryItems.SortAndPagging(misRefbookRequest);

		var items = await queryItems.ToListAsync(cancellationToken);

		var pageList = new PageListTrnView
		{
			Items = items.Select(x => _mapper.Map<Trn>(x)),
			Page = new PageListDetail
			{
				TotalCount = totalCount,
				PageNumber = misRefbookRequest.PageNumber,
				PageSize = misRefbookRequest.PageSize
			}
		};

		return pageList;
	}

	public async Task<Trn> GetByIdAsync(int id, CancellationToken cancellationToken)
	{

		var trn = await _context.TrnEntities
			.Include(x => x.RecipeForm)
			.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

		// Unlike PutAsync and DeleteByIdAsync, a missing id is not rejected here; the null result
		// goes straight to the mapper.
		return _mapper.Map<Trn>(trn);
	}

	public async Task<SaveResponse> PostAsync(TrnSave trnSave, CancellationToken cancellationToken)
	{
		var trn = _mapper.Map<TrnEntity>(trnSave);
        // Any code produced by the mapping is replaced with one generated for the trn table.
        trn.Code = _misEntityService.GenerateCode("trn");
        await _context.TrnEntities.AddAsync(trn, cancellationToken);
		await _context.SaveChangesAsync(cancellationToken);
        // Runs after SaveChangesAsync so trn.Id holds the key set on save; "I" marks an insert.
        await _misEntityService.ExecuteRelatedProtocolsAsync("trn", trn.Id, "I");
        return new SaveResponse
		{
			Id = trn.Id
		};
    }

	public async Task<SaveResponse> PutAsync(int id, TrnSave trnSave, CancellationToken cancellationToken)
	{
		var trn = await _context.TrnEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
		if (trn == null)
			throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");

		// Copies the input onto the tracked entity, so SaveChangesAsync writes the changes to this
		// row.
		_mapper.Map(trnSave, trn);
		await _context.SaveChangesAsync(cancellationToken);
        // "U" marks an update, sent only after the change is saved.
        await _misEntityService.ExecuteRelatedProtocolsAsync("trn", id, "U");
        return new SaveResponse
		{
			Id = id
		};
	}

	public async Task DeleteByIdAsync(int id, CancellationToken cancellationToken)
	{

		var trn = await _context.TrnEntities.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);

		// A missing id throws before anything is removed or saved.
		if (trn == null)
			throw new InvalidOperationException($"Запись с идентификатором = {id} - не существует");
		_context.TrnEntities.Remove(trn);

		await _context.SaveChangesAsync(cancellationToken);
        // "D" marks a delete, sent after the row is removed.
        await _misEntityService.ExecuteRelatedProtocolsAsync("trn", id, "D");
    }
}
