"""Stand-in for GodTube (www.godtube.com): watch pages (og: tags and a player whose youtubecode
is blank for the site's own videos, or names a YouTube video), the media player XML (file: the
media URL), the search page and the media."""
from html import escape
from server import site, catalogue, reply, xml_reply, media, matching, by_id

VIDEOS = catalogue('godtube')
VIDEOS += [
    {'id': '0GBJ7LNU', 'title': 'Amazing Grace Choir', 'description': 'A choir sings the hymn.'},
    {'id': '0GBJ7LNV', 'title': 'Sunday Gospel Piano', 'description': 'Gospel songs on the piano.'},
    {'id': '0GBJ7LNW', 'title': 'Youth Choir Christmas', 'description': 'Carols by candlelight.', 'youtube': 'gtCarols0LNW'},
]
catalogue('youtube').extend({'id': v['youtube'], 'title': v['title'], 'description': v['description']}
                            for v in VIDEOS if 'youtube' in v)


def watch_url(v):
    return 'http://www.godtube.com/watch/?v=' + v['id']


def video(vid):
    return by_id(VIDEOS, vid)


@site('godtube.com', 'www.godtube.com')
def godtube(req):
    if req.path.startswith('/media/'):
        return media('godtube-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path.startswith('/resource/mediaplayer/') and video(req.path[22:-4]):
        return xml_reply('<?xml version="1.0" encoding="utf-8"?><playlist><file>http://www.godtube.com/media/%s.mp4</file>'
                         '</playlist>' % req.path[22:-4])
    if req.path == '/search/':
        return reply('<html><body><ul class="searchlist">%s</ul>'
                     '</body></html>' % ''.join('<li><a class="name" href="%s">%s</a></li>' % (watch_url(v), escape(v['title']))
                                                for v in matching(VIDEOS, req.query.get('q'))))
    v = video(req.query.get('v')) if req.path == '/watch/' else None
    if v:
        return reply('<html><head><meta property="og:title" content="%s" /><meta name="description" content="%s" />'
                     '<meta property="og:url" content="%s" /></head><body><div id="player" youtubecode="%s" data-x="1">'
                     '</div></body></html>' % (escape(v['title']), escape(v['description']), watch_url(v), v.get('youtube', '')))
