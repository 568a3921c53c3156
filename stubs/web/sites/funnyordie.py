"""Stand-in for FunnyOrDie (www.funnyordie.com): video pages (the title element and three
<source> tags: mobile, hd and the default file, or the default file alone), the search page and the
media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('funnyordie')
VIDEOS += [
    {'id': 'abc123', 'title': 'Funny Cat Sketch', 'description': 'Funny Cat Sketch'},
    {'id': 'def456', 'title': 'Office Prank Gone Wrong', 'description': 'Office Prank Gone Wrong'},
    {'id': 'ghi789', 'title': 'Funny Dog Sketch', 'description': 'Funny Dog Sketch'},
    {'id': 'jkl012', 'title': 'Short Mime Skit', 'description': 'Short Mime Skit', 'single': True},
]


def page_path(v):
    return '/videos/%s/%s' % (v['id'], v['title'].lower().replace(' ', '-'))


@site('funnyordie.com', 'www.funnyordie.com')
def funnyordie(req):
    if req.path.startswith('/media/'):
        return media('funnyordie-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/search/a':
        return reply('<html><body>%s</body></html>' % ''.join(
            '<a href="%s">%s</a>' % (page_path(v), escape(v['title']))
            for v in matching(VIDEOS, req.query.get('search_term'))))
    parts = req.path.split('/')
    v = next((v for v in VIDEOS if parts[1:3] == ['videos', v['id']]), None)
    if v:
        return reply('<html><head><title>%s</title></head><body><video>%s</video></body></html>' % (
            escape(v['title']), ''.join('<source src="http://www.funnyordie.com/media/%s.mp4" type="video/mp4">'
                                        % (v['id'] + s) for s in ([''] if 'single' in v else ('-mobile', '-hd', '')))))
